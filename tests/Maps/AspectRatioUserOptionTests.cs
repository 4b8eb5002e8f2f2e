/*
 * Checks that after a log-on the aspect-ratio user option gives each monitor the ratio of the user
 * group's monitor setup. Monitor 1 gets 4:3 and monitor 2 gets 16:9. A pane on no monitor falls
 * back to 16:9. The test swaps process-wide statics (repository access and log-on configuration),
 * and Dispose puts them back.
 */
using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClient;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Maps
{
    /// <summary>The aspect ratio of a monitor's panes (243's "AspectRatioUserOption", 082) after a log-on.</summary>
    public class AspectRatioUserOptionTests : IDisposable
    {
        /// <summary>
        /// Captured when the fixture is built, so Dispose can restore the access implementation
        /// that other tests expect.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());

        public void Dispose()
        {
            LogOnObjects.Configuration = null;
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            storage.Dispose();
        }

        /// <summary>A monitor gets the ratio of the user group's monitor setup; a pane on no monitor (0) gets 16:9.</summary>
        [Fact]
        public void AMonitorGetsTheAspectRatioOfTheUserGroupsMonitorSetup()
        {
            RegisterCorePackages.Register();
            storage.Open(string.Empty);
            var configuration = new ObjectBroker(storage);
            configuration.Transaction.Begin();
            var monitorSetup = new MonitorSetupDataObject { Monitor1AspectRatio = ImagePaneAspectRatioEnum.FourByThree, Monitor2AspectRatio = ImagePaneAspectRatioEnum.SixteenByNine };
            configuration.Add(monitorSetup);
            // Routes all repository access through a proxy over this broker, so the option reads
            // the monitor setup added above.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(configuration).GetTransparentProxy());
            LogOnObjects.Configuration = configuration;
            LogOnObjects.MonitorSetupId = monitorSetup.DataObjectId;
            // Pushes the log-on context; it resolves "AspectRatioUserOption" with the
            // configuration and monitor setup id set just before.
            LogOnObjects.Push<TestGuiApplication>();

            var aspectRatio = ServiceProvider.GetObject<IAspectRatioUserOption>("AspectRatioUserOption");

            Assert.Equal(CameoAspectRatioEnum.FourByThree, aspectRatio.GetCameoAspectRatio(1));
            Assert.Equal(CameoAspectRatioEnum.SixteenByNine, aspectRatio.GetCameoAspectRatio(2));
            Assert.Equal(CameoAspectRatioEnum.SixteenByNine, aspectRatio.GetCameoAspectRatio(0));
        }
    }
}
