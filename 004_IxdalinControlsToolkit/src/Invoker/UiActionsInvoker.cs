using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixdalin.Controls.Toolkit.Invoker
{
    /// <summary>
    /// A UI action invoker that stores pending actions and executes one after another.
    /// </summary>
    public class UiActionsInvoker
    {
        private readonly SynchronizationContext context;
        private readonly IList<Action> actions = new List<Action>();

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="context">The UI thread synchronization context</param>
        /// <exception cref="ArgumentNullException">If the synchronization context is null.</exception>
        public UiActionsInvoker(SynchronizationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.context = context;
        }

        /// <summary>
        /// Triggers the specified action.
        /// </summary>
        /// <param name="action">The action to trigger.</param>
        public void Invoke(Action action)
        {
            lock (actions)
            {
                actions.Add(action);

                // Only the first action into an empty list posts a drain. Later actions ride on
                // that post until InvokeActions clears the list.
                if (actions.Count == 1)
                {
                    context.Post(delegate
                                 {
                                     InvokeActions();
                                 }, null);
                }
            }
        }

        private void InvokeActions()
        {
            IList<Action> actionCopy;
            lock (actions)
            {
                // The actions run outside the lock, so new Invoke calls are not blocked. An action
                // that calls Invoke starts a fresh post, because the list has already been
                // cleared.
                actionCopy = new List<Action>(actions);
                actions.Clear();
            }

            foreach (var action in actionCopy)
            {
                action();
            }
        }
    }
}
