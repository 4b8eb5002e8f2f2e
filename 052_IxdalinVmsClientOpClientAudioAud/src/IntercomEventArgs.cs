/*
 * Carries the state of one switch as an immutable value that only this assembly can construct.
 */
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI
{
    public class IntercomEventArgs : EventArgs
    {
        private readonly IntercomState state;
        internal IntercomEventArgs(IntercomState state)
        {
            this.state = state;
        }
        public IntercomState State
        {
            get { return state; }
        }
    }
}
