using System;
using System.Threading;
using Ixdalin.Frontend.Framework.Common;

namespace Ixdalin.Frontend.Framework.Wpf
{
    /// <summary>
    /// Base of the view models made on the UI thread: work done elsewhere hands its results back to that thread.
    /// </summary>
    public abstract class ViewModel : BindableBase
    {
        private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        /// <summary>
        /// Runs the action on the thread the view model was made on (at once when already there, or when that thread
        /// has no synchronization context).
        /// </summary>
        protected void DispatchToUiThread(Action action)
        {
            if (uiContext == null || uiContext == SynchronizationContext.Current)
            {
                action();
                return;
            }

            uiContext.Post(_ => action(), null);
        }
    }
}
