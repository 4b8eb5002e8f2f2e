/*
 * Tests the recording quality profile dialog on a broker holding one profile named Custom: a proxy
 * with a single quality of bit rate 1024. Checker answers the in-use question by comparing the
 * proxy id alone with the id it is given. Click invokes a private click handler of the form by
 * reflection, with the form as sender. Each fact drives the dialog inside RepositoryFile.Run and
 * then checks the broker handed to the last delegate.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using Xunit;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>The recording quality profiles dialog (121) as the recording settings page opens it: on the broker, with a quality checker.</summary>
    public class QualityProfileFormTests
    {
        private class Checker : IQualityChecker
        {
            public Guid InUse;
            /// <summary>
            /// Only the proxy id is compared; the quality id is ignored.
            /// </summary>
            public bool IsQualityInUse(Guid qualityId, Guid qualityProxyId) => qualityProxyId == InUse;
        }

        private static void Fill(ObjectBroker broker)
        {
            var quality = new RecordingQualityDataObject { DisplayName = "Custom", Bitrate = 1024, BitrateOptimization = BitrateOptimizationEnum.bestQuality };
            broker.Add(quality);
            var proxy = new RecordingQualityProxyDataObject();
            broker.Add(proxy);
            proxy.DisplayName = "Custom";
            proxy.Qualities.Add(quality);
            // The quality and its proxy are linked both ways, as the dialog and the saved result
            // read them from either side.
            quality.QualityProxy = proxy;
        }

        private static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        [Fact]
        public void A_copied_profile_with_another_bit_rate_is_saved_under_a_unique_name()
        {
            RepositoryFile.Run(Fill, broker =>
            {
                using (var form = new QualityProfileForm(broker, new Checker()))
                {
                    form.Show();
                    // Add creates a new profile, edited by the single ProfileControl found next.
                    Click(form, "OnButtonAddClick");
                    var profile = ControlTree.Descendants(form).OfType<UserControl>().Single(c => c.GetType().Name == "ProfileControl");
                    // The new profile's bit rate becomes 3000 while the original keeps 1024.
                    ControlTree.Descendants(profile).OfType<NumericUpDown>().Single(n => n.Name == "bitRateNumeric").Value = 3000;
                    // OK saves the new profile; its name Custom is taken, so it is stored as
                    // Custom1.
                    Click(form, "OnButtonOkClick");
                }
            }, saved =>
            {
                var proxies = saved[typeof(RecordingQualityProxyDataObject)].Cast<RecordingQualityProxyDataObject>().ToList();
                Assert.Equal(new[] { "Custom", "Custom1" }, proxies.Select(p => p.DisplayName).OrderBy(n => n));
                // Ordered by name, Custom keeps 1024 and Custom1 holds 3000.
                Assert.Equal(new[] { 1024, 3000 }, proxies.OrderBy(p => p.DisplayName).Select(p => p.Qualities.Cast<RecordingQualityDataObject>().Single().Bitrate));
            });
        }

        [Fact]
        public void A_profile_in_use_cannot_be_deleted_but_its_unsaved_copy_can()
        {
            RepositoryFile.Run(Fill, broker =>
            {
                // The id of the only proxy, Custom, is the one the checker reports as in use.
                var inUse = broker[typeof(RecordingQualityProxyDataObject)].Cast<RecordingQualityProxyDataObject>().Single().DataObjectId;
                using (var form = new QualityProfileForm(broker, new Checker { InUse = inUse }))
                {
                    form.Show();
                    var delete = ControlTree.Descendants(form).OfType<UltraButton>().Single(b => b.Name == "btnPicDelete");
                    // Only the in-use profile exists, so delete starts disabled; after Add the
                    // button is enabled for the unsaved copy, which no one uses.
                    Assert.False(delete.Enabled);
                    Click(form, "OnButtonAddClick");
                    Assert.True(delete.Enabled);
                }
            }, saved => Assert.Single(saved[typeof(RecordingQualityProxyDataObject)].Cast<object>()));
        }
    }
}
