using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    /// <summary>
    /// This class maintains the area a control belongs to.
    /// This hierarchical structure will be searched in opposite direction of the
    /// actual hierarchical structure of the gui controls, in order to find
    /// the belonging area.
    /// Example :
    /// a gui control is child in the hierarchical structure of the gui controls
    /// and will have a belonging area in this service. This area will be searched
    /// using the parent of the gui control and iterate via the parents to the governing
    /// control in the hierarchy using the parent of a control until no parent is given anymore.
    /// </summary>
    internal class AreaService : IAreaService
    {
        private readonly Dictionary<Control, AreasEnum> registry = new Dictionary<Control, AreasEnum>();
        private readonly List<Form> roots = new List<Form>();

        public void SetArea(Control control, AreasEnum area)
        {
            // Re-registering an existing control re-raises ControlsAdded for its subtree so
            // listeners reapply the new area.
            bool isRegistered = registry.ContainsKey(control);
            registry[control] = area;
            AddRoot(control);
            if (isRegistered)
            {
                // Notify that a control was added.
                // This is required for already added controls, that are changing
                // their area afterwards (like BoundFlowLayout Panel)
                ProcessTree(control, NotifyControlAdded);
            }
        }

        public AreasEnum GetArea(Control c)
        {
            // Example: button inside a panel registered as CAMERAS returns CAMERAS; with nothing
            // registered up to the top, NONE.
            while (c != null)
            {
                if (registry.ContainsKey(c))
                {
                    return registry[c];
                }

                c = c.Parent;
            }

            return AreasEnum.NONE;
        }

        private void AddRoot(Control control)
        {
            // Only a Form at the top of the chain is tracked; a control not yet on a form waits
            // for ParentChanged and retries.
            while (control.Parent != null)
            {
                control = control.Parent;
            }

            if (control is Form form)
            {
                if (!roots.Contains(form))
                {
                    roots.Add(form);
                    form.HandleDestroyed += FormHandleDestroyed;
                    // Trees are walked only once the form has a handle, otherwise on Load, so
                    // controls are hooked when the form is live.
                    if (form.IsHandleCreated)
                    {
                        ProcessTree(control, ControlAdded);
                    }
                    else
                    {
                        form.Load += FormHandleCreated;
                    }
                }

                return;
            }

            // Each retry unsubscribes first, so a control holds at most one ParentChanged handler
            // from here.
            control.ParentChanged += ControlParentChanged;
        }

        private void ControlParentChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            control.ParentChanged -= ControlParentChanged;
            AddRoot(control);
        }

        private void FormHandleCreated(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            form.Load -= FormHandleCreated;
            ProcessTree(form, ControlAdded);
        }

        private void FormHandleDestroyed(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            // On destroy the form is dropped and its subtree unhooked and unregistered, so dead
            // controls are not kept alive.
            roots.Remove(form);
            form.HandleDestroyed -= FormHandleDestroyed;
            ProcessTree(form, ControlRemoved);
        }

        public event EventHandler<ControlEventArgs> ControlsAdded;

        internal IEnumerable<Control> GetAllControls()
        {
            List<Control> ret = new List<Control>();
            roots.ForEach(c => ProcessTree(c, ret.Add));
            return ret;
        }

        private void ControlAdded(Control c)
        {
            // Every control in a tracked tree is hooked, so controls added later at any depth are
            // picked up too.
            c.ControlAdded += OnControlAdded;
            c.ControlRemoved += OnControlRemoved;
            ControlsAdded?.Invoke(this, new ControlEventArgs(c));
        }

        private void NotifyControlAdded(Control c)
        {
            ControlsAdded?.Invoke(this, new ControlEventArgs(c));
        }

        private void ControlRemoved(Control c)
        {
            c.ControlRemoved -= OnControlRemoved;
            c.ControlAdded -= OnControlAdded;
            // Removing a subtree also drops its registrations, so a re-added control falls back to
            // its ancestors' area.
            registry.Remove(c);
        }

        private void OnControlAdded(object sender, ControlEventArgs e)
        {
            ProcessTree(e.Control, ControlAdded);
        }

        private void OnControlRemoved(object sender, ControlEventArgs e)
        {
            ProcessTree(e.Control, ControlRemoved);
        }

        /// <summary>
        /// Pre-order: the action runs on a parent before its children.
        /// </summary>
        private static void ProcessTree(Control control, Action<Control> action)
        {
            action(control);
            foreach (Control child in control.Controls)
            {
                ProcessTree(child, action);
            }
        }
    }
}
