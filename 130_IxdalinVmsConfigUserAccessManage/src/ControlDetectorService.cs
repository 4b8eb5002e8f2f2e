/*
 * Collects every control of type T beneath a WinForms control by walking its whole child tree
 * depth first. DetectControls starts from the children, so the root itself is never returned even
 * when it is a T. Each call builds and returns a new list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal class ControlDetectorService<T> where T : class
    {
        #region Public Methods

        public IEnumerable<T> DetectControls(Control control)
        {
            var detectedControls = new List<T>();

            foreach (Control childControl in control.Controls)
            {
                this.FindControlsRecursive(childControl, detectedControls);
            }

            return detectedControls;
        }

        #endregion

        #region Non-Public Methods

        private void FindControlsRecursive(Control control, ICollection<T> destinationList)
        {
            // Descendants are added before their parent, so matches come out in post-order: the
            // deepest first, and each parent after all of its children.
            if (control.HasChildren)
            {
                foreach (Control childControl in control.Controls)
                {
                    this.FindControlsRecursive(childControl, destinationList);
                }
            }

            var castedControl = control as T;
            if (castedControl != null)
            {
                destinationList.Add(castedControl);
            }
        }

        #endregion
    }
}
