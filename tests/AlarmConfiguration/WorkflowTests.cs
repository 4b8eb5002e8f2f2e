/*
 * Checks what the alarm workflow page saves for a client script and for auto clear, by reopening
 * the configuration file after the page has accepted. Each run first pushes a wiring file that
 * registers Areas as the AreaService. It then builds a repository holding one client script with
 * one scriptlet and an alarm setting that allows comments. WorkflowControl is initialized with
 * that setting and a BrokerAccess for the same broker, and the test's edit is applied. After
 * ValidateSettings and a commit, a new broker reads the script id, AllowComment and AutoClear
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.AlarmConfiguration;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.AlarmConfiguration
{
    /// <summary>
    /// The alarm workflow page (091) as the alarm options dialog uses it: InitializeControl with the alarm's setting and
    /// the dialog's data access, ValidateSettings on OK. The page puts itself into the event settings' permission area
    /// (038's area service does not build yet; a wired one records the areas).
    /// </summary>
    public class WorkflowTests
    {
        /// <summary>
        /// Keeps the last area set for each control in a dictionary; GetArea returns AreasEnum.NONE
        /// for a control never set. ControlsAdded ignores every add and remove, so subscribers are
        /// never called.
        /// </summary>
        public class Areas : IAreaService
        {
            private readonly Dictionary<Control, AreasEnum> areas = new Dictionary<Control, AreasEnum>();
            public void SetArea(Control control, AreasEnum area) { areas[control] = area; }
            public AreasEnum GetArea(Control c) { return areas.TryGetValue(c, out var area) ? area : AreasEnum.NONE; }
            public event EventHandler<ControlEventArgs> ControlsAdded { add { } remove { } }
        }

        /// <summary>
        /// Exposes only the broker; every other member throws NotSupportedException, so the test
        /// fails if the page calls any of them.
        /// </summary>
        private class BrokerAccess : IAlarmOptionsDataProvider
        {
            public BrokerAccess(ObjectBroker broker) { ObjectBroker = broker; }
            public ObjectBroker ObjectBroker { get; }
            public IEnumerable<CameraDataObject> RetrieveAllRecordingAndDomeCameras() { throw new NotSupportedException(); }
            public bool IsRecordingCamera(CameraDataObject camera) { throw new NotSupportedException(); }
            public void RemoveAlarmCameraItem(AlarmSettingItem alarmSettingItem, AlarmCameraItem alarmCameraItem) { throw new NotSupportedException(); }
            public string RetrieveLogicalTreeLocation(bool full, CameraDataObject cameraDataObject) { throw new NotSupportedException(); }
        }

        [Fact]
        public void The_client_script_chosen_for_an_alarm_is_saved_as_its_script_on_accept()
        {
            Guid scriptlet = Guid.Empty;
            // withScript false, so the setting starts without a script on accept.
            var saved = EditAndReopen(false, (page, broker) =>
            {
                // The page must offer two entries for the one client scriptlet; selecting index 1
                // must store that scriptlet as ScriptOnAccept.
                var scripts = Find<ComboBox>(page, "clientScripts");
                Assert.Equal(2, scripts.Items.Count);
                scripts.SelectedIndex = 1;
                // The scriptlet exists only inside Run, so its id is read back from the broker
                // here to compare with the saved one.
                scriptlet = broker[typeof(ScriptletObject)].GetFirst<ScriptletObject>().Id;
            });
            Assert.Equal(scriptlet, saved.Item1);
            Assert.True(saved.Item2);
        }

        [Fact]
        public void Auto_clear_turns_the_workflow_and_its_script_off()
        {
            // Starts with the scriptlet as the script on accept; checking cbAutoClear must clear
            // AllowComment and the script and set AutoClear.
            var saved = EditAndReopen(true, (page, broker) => Find<CheckBox>(page, "cbAutoClear").Checked = true);
            Assert.True(saved.Item3);
            Assert.False(saved.Item2);
            Assert.Null(saved.Item1);
        }

        private static Tuple<Guid?, bool, bool> EditAndReopen(bool withScript, Action<WorkflowControl, ObjectBroker> edit)
        {
            Tuple<Guid?, bool, bool> result = null;
            Sta.Run(() => result = Run(withScript, edit));
            return result;
        }

        private static Tuple<Guid?, bool, bool> Run(bool withScript, Action<WorkflowControl, ObjectBroker> edit)
        {
            string dir = Path.Combine(Path.GetTempPath(), "workflow091_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            // The wiring names Areas under the id AreaService, with its full type name in the
            // Ixdalin.Tests assembly, so the page resolves this class when it sets its areas.
            File.WriteAllText(wiring, "<objects><object id='AreaService' type='" + typeof(Areas).FullName + ", Ixdalin.Tests'/></objects>");
            // Pushed before the page is created, so the page already sees it.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            string file = Path.Combine(dir, "elements.gartevo");
            RegisterCorePackages.Register();
            Guid id;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // The scriptlet belongs to a script of type ClientScript, which the
                    // clientScripts list is expected to offer.
                    var script = new ScriptObject { ScriptType = ScriptType.ClientScript };
                    broker.Add(script);
                    var scriptlet = new ScriptletObject { ScriptletClass = "ClientScript" };
                    broker.Add(scriptlet);
                    script.Scriptlets.Add(scriptlet);
                    // AllowComment starts true, so the auto-clear test can see it switched off.
                    var setting = new AlarmSettingItem { Title = "Door", AllowComment = true, ScriptOnAccept = withScript ? scriptlet : null };
                    broker.Add(setting);
                    id = setting.Id;
                    using (var page = new WorkflowControl())
                    {
                        page.InitializeControl(setting, new BrokerAccess(broker));
                        edit(page, broker);
                        // ValidateSettings writes the page's choices into the setting; the commit
                        // after it persists them to the file.
                        Assert.True(page.ValidateSettings());
                    }
                    broker.Transaction.Commit();
                }
            }
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var setting = (AlarmSettingItem)broker.GetObjectById(id);
                    // ScriptOnAccept?.Id gives null when no script is saved, which the auto-clear
                    // test asserts.
                    var saved = Tuple.Create(setting.ScriptOnAccept?.Id, setting.AllowComment, setting.AutoClear);
                    broker.Transaction.Commit();
                    return saved;
                }
            }
        }

        private static T Find<T>(Control page, string name) where T : Control
        {
            return (T)page.Controls.Find(name, true).Single();
        }
    }
}
