/*
 * Acts as a singleton that sets Enabled and Visible on every registered IntercomControl and merges
 * their Switched events into one. Each control registers itself on construction, and the service
 * then subscribes to that control's Switched event. On each switch it records the reported state
 * and re-raises the same event args with itself as sender, so its listeners hear a switch from any
 * button.
 */
using System;
using System.Collections;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI
{
    /// <summary>
    /// Delegates everything to all registered controls.
    /// </summary>
    public sealed class IntercomControlService : IIntercomButton
    {
        private static readonly IntercomControlService instance = new IntercomControlService();

        private readonly ArrayList allMyIntercomControls = new ArrayList();
        /// <summary>
        /// Holds the last state reported by any control, and stays On, the enum's zero value, until
        /// a control first switches.
        /// </summary>
        private IntercomState state;

        private IntercomControlService() { }

        internal void RegisterIntercomControl(IIntercomButton ctrl)
        {
            allMyIntercomControls.Add(ctrl);
            ctrl.Switched += ctrl_Switched;
        }

        private void ctrl_Switched(object sender, IntercomEventArgs e)
        {
            state = e.State;
            if (InnerSwitched != null)
            {
                InnerSwitched(this, e);
            }
        }

        internal void DeregisterIntercomControl(IIntercomButton ctrl)
        {
            ctrl.Switched -= ctrl_Switched;
            // Registering the same control twice adds two entries and two subscriptions, and each
            // deregistration removes one of each.
            allMyIntercomControls.Remove(ctrl);
        }
        #region Implementation of IIntercomButton
        bool IIntercomButton.Enabled
        {
            set { foreach (IntercomControl ctrl in allMyIntercomControls) ctrl.Enabled = value; }
        }
        bool IIntercomButton.Visible
        {
            set { foreach (IntercomControl ctrl in allMyIntercomControls) ctrl.Visible = value; }
        }

        IntercomState IIntercomButton.State { get { return state; } }

        event EventHandler<IntercomEventArgs> IIntercomButton.Switched
        {
            add { InnerSwitched += value; }
            remove { InnerSwitched -= value; }
        }
        #endregion

        public static IntercomControlService Instance { get { return instance; } }

        private event EventHandler<IntercomEventArgs> InnerSwitched;

        public bool IsIntercomAvailable()
        {
            return true;
        }
    }
}
