using System;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.ScriptEditor
{
    /// <summary>
    /// Opens the editor of the configuration's event script (the first ScriptObject of type Event, as the server's
    /// ScriptActor runs it). StartEditing is raised before the editor opens and EndEditing after it closed, so the
    /// pages can end their grid edits and then re-read the scriptlets. OK stores the edited code in the script object.
    /// </summary>
    public static class ScriptEditorStarter
    {
        public static event EventHandler StartEditing;

        public static event EventHandler EndEditing;

        public static void ShowScriptEditor(ObjectBroker broker, IWin32Window owner)
        {
            Raise(StartEditing);
            try
            {
                var script = broker[typeof(ScriptObject)].Cast<ScriptObject>().FirstOrDefault(s => s.ScriptType == ScriptType.Event);
                using (var form = new Form { Text = script != null ? script.ScriptName : string.Empty, Width = 800, Height = 600 })
                {
                    var code = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, AcceptsTab = true, AcceptsReturn = true };
                    code.Text = script != null ? script.ScriptCode : string.Empty;
                    code.ReadOnly = script == null;
                    var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                    form.Controls.Add(code);
                    form.Controls.Add(ok);
                    if (form.ShowDialog(owner) == DialogResult.OK && script != null && script.ScriptCode != code.Text)
                    {
                        script.ScriptCode = code.Text;
                    }
                }
            }
            finally
            {
                Raise(EndEditing);
            }
        }

        private static void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
