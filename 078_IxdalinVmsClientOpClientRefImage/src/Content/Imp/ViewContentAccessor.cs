/*
 * Base for accessors that fetch content asynchronously and report the result through success and
 * failure events. The interface call stores the caller's client data and then runs the subclass's
 * GetContentAsynchronously. Subclasses read that data via ClientData and report through the two
 * Invoke methods.
 */
using System;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Base class for different content accessors
    /// </summary>
    abstract internal class ViewContentAccessor : IViewContentAccessor
    {
        private object clientData;

        protected abstract void GetContentAsynchronously(object context);

        private event EventHandler<ContentAccessEventArgs> ContentAccessSucceeded;

        private event EventHandler<ErrorEventArgs> ContentAccessFailed;

        /// <summary>
        /// Gets the client data
        /// </summary>
        protected object ClientData
        {
            get { return clientData; }
        }

        #region IViewContentAccessor implementation

        void IViewContentAccessor.GetContentAsynchronously(object context, object data)
        {
            // The client data is stored before the subclass runs, so ClientData is already set
            // when it starts. A second call replaces it, so overlapping requests on one instance
            // share the latest value.
            clientData = data;
            GetContentAsynchronously(context);
        }

        event EventHandler<ContentAccessEventArgs> IViewContentAccessor.ContentAccessSucceeded
        {
            add { ContentAccessSucceeded += value; }
            remove { ContentAccessSucceeded -= value; }
        }

        event EventHandler<ErrorEventArgs> IViewContentAccessor.ContentAccessFailed
        {
            add { ContentAccessFailed += value; }
            remove { ContentAccessFailed -= value; }
        }

        #endregion

        /// <summary>
        /// Invokes <see cref="IViewContentAccessor.ContentAccessSucceeded"/> event subscribers
        /// </summary>
        protected internal void InvokeContentAccessSucceeded(ContentAccessEventArgs args)
        {
            // Protected internal so that helper classes holding an owner reference, such as the
            // configuration request, can report results.
            EventRaiser.TryRaiseEvent(ContentAccessSucceeded, this, args);
        }

        /// <summary>
        /// Invokes <see cref="IViewContentAccessor.ContentAccessFailed"/> event subscribers
        /// </summary>
        protected internal void InvokeContentAccessFailed(ErrorEventArgs args)
        {
            EventRaiser.TryRaiseEvent(ContentAccessFailed, this, args);
        }
    }
}
