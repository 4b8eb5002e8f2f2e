/*
 * Keeps a per-thread security context URI in one shared hashtable keyed by the Thread object, with
 * all access locked on its SyncRoot. An entry, and the reference to its thread, stays until it is
 * removed or replaced.
 */
using System.Collections;
using System.Threading;

using Ixdalin.Vms.Service.Service.Shared.Services;

namespace Ixdalin.Vms.Server
{
    internal class LocalThreadSecurity : ILocalThreadSecurity
    {
        private readonly Hashtable threadContexts = new Hashtable();

        public void SetCurrentThreadSecurityContext(string uri)
        {
            lock (threadContexts.SyncRoot)
            {
                if (string.IsNullOrEmpty(uri))
                {
                    // A null or empty URI clears the entry instead of storing it; the nested lock
                    // on the same SyncRoot is re-entrant.
                    RemoveCurrentThreadSecurityContext();
                    return;
                }
                threadContexts[Thread.CurrentThread] = uri;
            }
        }

        public void RemoveCurrentThreadSecurityContext()
        {
            lock (threadContexts.SyncRoot)
            {
                threadContexts.Remove(Thread.CurrentThread);
            }
        }

        public string GetCurrentThreadSecurityContext()
        {
            lock (threadContexts.SyncRoot)
            {
                // The result is null when nothing has been set for the calling thread.
                string securityContext = (string) threadContexts[Thread.CurrentThread];
                return securityContext;
            }
        }
    }
}
