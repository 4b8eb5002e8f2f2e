/*
 * Hands back content supplied at construction instead of fetching it. Each
 * GetContentAsynchronously call raises ContentAccessSucceeded at once, on the calling thread, with
 * that content and the given client data; the context is ignored.
 */
using System;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Accessor for tunneled content
    /// </summary>
    abstract internal class TunnelingContentAccessor : IViewContentAccessor
    {
        private readonly Object content;

        private event EventHandler<ContentAccessEventArgs> ContentAccessSucceeded;

        protected TunnelingContentAccessor(object content)
        {
            this.content = content;
        }

        #region IViewContentAccessor implementation

        void IViewContentAccessor.GetContentAsynchronously(object context, object clientData)
        {
            // The event is raised during the call itself, so subscribers must be attached before
            // content is requested.
            ContentAccessSucceeded(this, new ContentAccessEventArgs(content, clientData));
        }

        event EventHandler<ContentAccessEventArgs> IViewContentAccessor.ContentAccessSucceeded
        {
            add { ContentAccessSucceeded += value; }
            remove { ContentAccessSucceeded -= value; }
        }

        /// <summary>
        /// Handlers passed here are not stored, so they are never called.
        /// </summary>
        event EventHandler<ErrorEventArgs> IViewContentAccessor.ContentAccessFailed
        {
            add { /* tunneled content accessor will not fail */ }
            remove { /* tunneled content accessor will not fail */ }
        }

        #endregion
    }
}
