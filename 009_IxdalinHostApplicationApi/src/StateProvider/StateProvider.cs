using System;

namespace Ixdalin.HostApplication.Api.StateProvider
{
    /// <summary>
    /// Holds one state of the application (e.g. a keyboard mode) and tells when it changes.
    /// </summary>
    public abstract class StateProvider
    {
        public event EventHandler StateChanged;

        public object State { get; private set; }

        protected StateProvider(object initialState)
        {
            State = initialState;
        }

        public void SetState(object state)
        {
            State = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
