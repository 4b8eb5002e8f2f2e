/*
 * Shows the configuration's resources of one type in a plain WinForms dialog built in code. Init
 * must run first, because both dialogs read the broker's extent of the current resource type while
 * they are built. The selection dialog marks the ids in SelectedItems before it opens and replaces
 * that list only when OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObjectRepository;
using ObjectRepository.Packages.Resources;

namespace Ixdalin.Vms.Config.ResourcesListCtrl
{
    /// <summary>
    /// Gap fill (written from the callers in 090 and 091): lists the configuration's resources
    /// (documents, sounds, maps ...) of one type to pick from, or all of them.
    /// </summary>
    public class ResourceController
    {
        private ObjectBroker broker;
        /// <summary>
        /// The base resource type, used when Init is called without a type. Every extent item is
        /// cast to ResourceDataObject, so any type given must yield such objects.
        /// </summary>
        private Type resourceType = typeof(ResourceDataObject);

        /// <summary>
        /// Holds ids and not objects, so the preselection works against the freshly built list
        /// items.
        /// </summary>
        public List<Guid> SelectedItems { get; set; } = new List<Guid>();

        public void Init(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public void Init(ObjectBroker broker, Type resourceType)
        {
            this.broker = broker;
            this.resourceType = resourceType;
        }

        /// <summary>
        /// Shows the resources of the type; OK takes the selected ones into SelectedItems.
        /// </summary>
        public DialogResult ShowSelectResourceDlg(IWin32Window owner, bool multiSelect)
        {
            using (var form = CreateDialog(multiSelect ? SelectionMode.MultiExtended : SelectionMode.One, true))
            {
                // Controls[0] is the list, because CreateDialog adds the list before the button
                // panel.
                ListBox list = (ListBox)form.Controls[0];
                for (int i = 0; i < list.Items.Count; i++)
                {
                    // Every item is set, so items not in SelectedItems are explicitly unselected.
                    // In One mode each true call replaces the previous selection, so if several
                    // ids match, only the last matching item stays selected.
                    list.SetSelected(i, SelectedItems.Contains(((ResourceDataObject)list.Items[i]).Id));
                }
                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    // OK replaces the list with the ids now selected, which may be empty; Cancel
                    // or closing the form leaves SelectedItems unchanged.
                    SelectedItems = list.SelectedItems.Cast<ResourceDataObject>().Select(r => r.Id).ToList();
                }
                return result;
            }
        }

        public void ShowResourceControlCenterDlg(IWin32Window owner)
        {
            // Built without a Cancel button, and whatever the user selects is not read.
            using (var form = CreateDialog(SelectionMode.One, false))
            {
                form.ShowDialog(owner);
            }
        }

        private Form CreateDialog(SelectionMode selectionMode, bool withCancel)
        {
            // The window title is the type's short name.
            var form = new Form { Text = resourceType.Name, StartPosition = FormStartPosition.CenterParent, Width = 400, Height = 300 };
            // Items display their DisplayName property.
            var list = new ListBox { Dock = DockStyle.Fill, SelectionMode = selectionMode, DisplayMember = "DisplayName" };
            foreach (ResourceDataObject resource in broker[resourceType])
            {
                list.Items.Add(resource);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // The button's DialogResult closes the modal form with OK when it is pressed.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            // The dialog shows a Cancel button only when withCancel is true, and then Escape
            // closes it with Cancel.
            if (withCancel)
            {
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                buttons.Controls.Add(cancel);
                form.CancelButton = cancel;
            }
            // The Fill list is added first, so it stays at index 0. WinForms docks later-added
            // controls first, so the bottom panel takes its strip and the list fills the rest.
            form.Controls.Add(list);
            form.Controls.Add(buttons);
            return form;
        }
    }
}
