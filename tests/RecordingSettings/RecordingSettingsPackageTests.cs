/*
 * Writes a repository holding one encoder and a camera attached to it, with no scheduled recording
 * set added. It then reads the camera back and checks that the longest alarm duration the package
 * reports for it is zero.
 */
using System.Linq;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>The recording settings package's (248) helpers on a configuration file of the test's own.</summary>
    public class RecordingSettingsPackageTests
    {
        [Fact]
        public void A_camera_without_a_scheduled_recording_set_has_no_pre_alarm_duration()
        {
            RepositoryFile.Run(broker =>
            {
                // The package assembly is registered before any of its data objects is added to
                // the broker.
                global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                var encoder = new VcsEncoderDeviceDataObject { DisplayName = "Enc", EncoderFamily = ChipSet.VipX };
                broker.Add(encoder);
                broker.Add(new VcsCameraDataObject(encoder) { DisplayName = "Gate" });
            }, broker =>
            {
                var camera = broker[typeof(VcsCameraDataObject)].Cast<VcsCameraDataObject>().Single();
                // The duration comes back through the out parameter; for this camera it is 0.
                RecordingSettingsPackage.GetMaxAlarmDuration(broker, camera, true, out int duration);
                Assert.Equal(0, duration);
            }, saved => { });
        }
    }
}
