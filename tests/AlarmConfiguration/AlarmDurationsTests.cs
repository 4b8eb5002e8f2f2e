/*
 * Checks what the alarm durations page writes into an alarm setting, by reading the values back
 * from a configuration file that is reopened after saving. Each run creates a temporary repository
 * file with one camera and one alarm setting whose camera item records that camera. It initializes
 * AlarmDurationsControl with that setting, applies the test's edit, requires ValidateSettings to
 * pass and commits. A second StorageManager and ObjectBroker then reopen the file and return
 * OverrideDurationSettings and both durations as a tuple. The camera kind and the stored durations
 * vary per test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Vms.Config.AlarmConfiguration.UserControls;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.AlarmConfiguration
{
    /// <summary>
    /// The alarm durations page (091) as the alarm options dialog uses it: InitializeControl with the alarm's setting,
    /// ValidateSettings on OK; the configuration is a file the test saves and opens again.
    /// </summary>
    public class AlarmDurationsTests
    {
        [Fact]
        public void Overridden_durations_of_an_alarm_recording_a_dual_recording_camera_are_saved()
        {
            // Starts from stored durations of 10 s on a plain camera, then overrides them: the
            // pickers are set to 30 s and 120 s, and the reopened setting must hold exactly those
            // values with the override flag on.
            var saved = EditAndReopen(secondaryRecording: true, stored: 10, page =>
            {
                Find<RadioButton>(page, "rbOverrideSettings").Checked = true;
                SetSeconds(page, "dtpPrealarmDuration", 30);
                SetSeconds(page, "dtpPostalarmDuration", 120);
            });
            Assert.True(saved.Item1);
            Assert.Equal(30, saved.Item2);
            Assert.Equal(120, saved.Item3);
        }

        [Fact]
        public void Without_a_dual_recording_camera_the_profile_durations_apply_and_zero_is_stored_as_one_second()
        {
            // The camera is created with IsBufferedRecording set. The page must disable groupBox1,
            // and the stored 0 s durations come back as override off with 1 s for both durations.
            var saved = EditAndReopen(secondaryRecording: false, stored: 0, page =>
                Assert.False(Find<GroupBox>(page, "groupBox1").Enabled));
            Assert.False(saved.Item1);
            Assert.Equal(1, saved.Item2);
            Assert.Equal(1, saved.Item3);
        }

        private static Tuple<bool, int, int> EditAndReopen(bool secondaryRecording, int stored, Action<AlarmDurationsControl> edit)
        {
            // Run executes inside the closure given to Sta.Run, so the tuple returned here is
            // whatever that call stored; it stays null if the closure never ran.
            Tuple<bool, int, int> result = null;
            Sta.Run(() => result = Run(secondaryRecording, stored, edit));
            return result;
        }

        private static Tuple<bool, int, int> Run(bool secondaryRecording, int stored, Action<AlarmDurationsControl> edit)
        {
            string dir = Path.Combine(Path.GetTempPath(), "alarm091_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "elements.gartevo");
            // Core packages must be registered before the repository file is opened and objects
            // are added.
            RegisterCorePackages.Register();
            Guid id;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // secondaryRecording true yields a camera without IsBufferedRecording; false
                    // sets it, which the second test expects to disable the durations group.
                    CameraDataObject camera = secondaryRecording
                        ? new StreamingGatewayCameraDataObject { DisplayName = "Gate" }
                        : new StreamingGatewayCameraDataObject { DisplayName = "Gate", IsBufferedRecording = true };
                    broker.Add(camera);
                    // OverrideDurationSettings starts true and both durations hold the stored
                    // value, so anything that differs on reopening was written by the page.
                    var setting = new AlarmSettingItem { Title = "Door", OverrideDurationSettings = true, PrealarmDuration = stored, PostalarmDuration = stored };
                    broker.Add(setting);
                    setting.AlarmCameraSettings.Add(new AlarmCameraItem { Camera = camera, Recording = true });
                    id = setting.Id;
                    using (var page = new AlarmDurationsControl())
                    {
                        page.InitializeControl(setting, null);
                        edit(page);
                        // ValidateSettings is what writes the page's values into the setting, as
                        // the dialog does on OK; the commit after it persists them.
                        Assert.True(page.ValidateSettings());
                    }
                    broker.Transaction.Commit();
                }
            }
            // A new storage and broker on the same file prove the values were saved, not just held
            // in memory.
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var setting = (AlarmSettingItem)broker.GetObjectById(id);
                    var copy = Tuple.Create(setting.OverrideDurationSettings, setting.PrealarmDuration, setting.PostalarmDuration);
                    // Also confirms that the camera link of the alarm survived the save.
                    Assert.Equal("Gate", setting.AlarmCameraSettings.Single().Camera.DisplayName);
                    broker.Transaction.Commit();
                    Directory.Delete(dir, true);
                    return copy;
                }
            }
        }

        private static void SetSeconds(Control page, string picker, int seconds)
        {
            var dtp = Find<DateTimePicker>(page, picker);
            // Sets the picker to MinDate plus the seconds; for example, 120 gives MinDate + 2:00,
            // which the first test expects back as PostalarmDuration 120.
            dtp.Value = dtp.MinDate.AddSeconds(seconds);
        }

        private static T Find<T>(Control page, string name) where T : Control
        {
            // Searches all nested children; Single throws when the name is missing or occurs
            // twice, so a renamed control fails the test.
            return (T)page.Controls.Find(name, true).Single();
        }
    }
}
