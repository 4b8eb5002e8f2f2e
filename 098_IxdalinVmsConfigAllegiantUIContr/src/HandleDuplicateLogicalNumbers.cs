/*
 * Shows a dialog over camera pairs collected beforehand in a static list. Each row shows the new
 * camera and the existing camera with their logical numbers. Callers clear the list and register
 * the pairs before creating the form, because the rows are copied in the constructor. Pairs added
 * later don't appear. On closing with OK, SwitchLogicalNumber is called for each checked row's
 * pair. If one of them throws, SwitchFailed is set and the rest still run.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CameraDataObject = ObjectRepository.Packages.Vms.CameraDataObject;

namespace Ixdalin.Vms.Config.AllegiantUIControls
{
    /// <summary>
    /// Lists the imported switch cameras whose logical number was taken by an existing camera (they got the
    /// next free number). Each checked row switches the two cameras' numbers on OK, so the switch camera
    /// gets its own number; SwitchFailed tells whether a switch threw.
    /// </summary>
    public class HandleDuplicateLogicalNumbers : Form
    {
        /// <summary>
        /// Shared by all dialogs and kept until ClearDuplicateList. Row indexes match the positions
        /// here, so the list must not change while a dialog is open.
        /// </summary>
        private static readonly List<KeyValuePair<CameraDataObject, CameraDataObject>> duplicates = new List<KeyValuePair<CameraDataObject, CameraDataObject>>();
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public HandleDuplicateLogicalNumbers()
        {
            Text = "Duplicate logical numbers";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // The list is added first, so its Fill docking takes the space the two bottom-docked
            // buttons leave.
            Controls.AddRange(new Control[] { list, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            foreach (var pair in duplicates)
            {
                list.Items.Add(string.Format("{0} ({1}) / {2} ({3})", pair.Key.DisplayName, pair.Key.Number, pair.Value.DisplayName, pair.Value.Number));
            }
        }

        public static bool HasDuplicates
        {
            get { return duplicates.Count > 0; }
        }

        public bool SwitchFailed { get; private set; }

        public static void ClearDuplicateList()
        {
            duplicates.Clear();
        }

        public static void RegisterDuplicate(CameraDataObject newCamera, CameraDataObject existingCamera)
        {
            duplicates.Add(new KeyValuePair<CameraDataObject, CameraDataObject>(newCamera, existingCamera));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Cancel, and closing through the window's close box, leave every number unchanged.
            if (DialogResult == DialogResult.OK)
            {
                foreach (int index in list.CheckedIndices)
                {
                    try
                    {
                        // The key is the new camera and the value is the existing one, in the
                        // order RegisterDuplicate took them.
                        duplicates[index].Key.SwitchLogicalNumber(duplicates[index].Value);
                    }
                    catch (System.Exception)
                    {
                        SwitchFailed = true;
                    }
                }
            }
            base.OnFormClosed(e);
        }
    }
}
