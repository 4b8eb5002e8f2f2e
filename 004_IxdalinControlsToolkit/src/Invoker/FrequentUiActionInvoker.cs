using System;
using System.Threading;

namespace Ixdalin.Controls.Toolkit.Invoker
{
    /// <summary>
    /// A UI action invoker that allows a maximum of one pending action. Another
    /// action will not be triggered until the previous one has been executed.
    /// </summary>
    public class FrequentUiActionInvoker
    {
        private readonly SynchronizationContext context;
        private readonly Action action;
        /// <summary>
        /// The flag is set and cleared without a lock. Between TriggerAction and the posted
        /// delegate, only one pending post is assumed.
        /// </summary>
        private bool actionPending;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="context">The UI thread synchronization context</param>
        /// <param name="action">The action to invoke</param>
        /// <exception cref="ArgumentNullException">if the synchronization context is null.</exception>
        public FrequentUiActionInvoker(SynchronizationContext context, Action action)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.context = context;
            this.action = action;
        }

        /// <summary>
        /// Tries to trigger the action. When there is already
        /// a pending action, nothing will be triggered.
        /// </summary>
        public void TriggerAction()
        {
            if (actionPending)
            {
                return;
            }

            // The flag is raised before posting. Calls made while the action is still queued are
            // dropped and are not queued behind it.
            actionPending = true;
            context.Post(delegate
                             {
                                 try
                                 {
                                     action();
                                 }
                                 finally
                                 {
                                     // This reset also runs if the action throws, so later
                                     // triggers can post again.
                                     actionPending = false;
                                 }
                             }, null);
        }
    }
}
