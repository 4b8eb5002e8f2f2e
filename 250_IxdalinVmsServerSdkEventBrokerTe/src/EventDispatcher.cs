/*
 * One EventReceiver that fans each incoming event out to every registered ClientConnection and
 * drops any connection whose delivery throws. Adding, removing, clearing and dispatching all take
 * the same lock, so the set never changes from another thread during a dispatch.
 */
using System.Collections.Generic;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ServerSdkEventBroker.TestApplication
{
    internal class EventDispatcher : EventReceiver
    {
        /// <summary>
        /// ClientConnection does not override equality, so every Register call adds a new entry,
        /// even for the same receiver.
        /// </summary>
        private readonly HashSet<ClientConnection> clientConnections = new HashSet<ClientConnection>();
        private readonly object syncObject = new object();

        public override void OnEvent(EventData eventData)
        {
            lock (syncObject)
            {
                // Failed connections are collected and removed after the loop, because changing a
                // HashSet while enumerating it throws.
                var unsubscribeList = new List<ClientConnection>();
                foreach (var clientConnection in clientConnections)
                {
                    try
                    {
                        clientConnection.OnEvent(eventData);

                    }
                    catch
                    {
                         // Any exception, including one from the subscriber's own handler,
                         // unsubscribes that connection; the remaining connections still get the
                         // event.
                         unsubscribeList.Add(clientConnection);
                    }
                }
                foreach (var clientConnection in unsubscribeList)
                {
                    clientConnections.Remove(clientConnection);
                }
            }
        }

        public void AddExternalEventReceiver(ClientConnection clientConnection)
        {
            lock (syncObject)
            {
                clientConnections.Add(clientConnection);
            }
        }

        //Returns true if the clientConnections are empty
        public bool RemoveExternalEventReceiver(EventReceiver eventReceiver)
        {
            lock (syncObject)
            {
                // Removes every connection wrapping this receiver, whatever its filter; for an
                // unknown receiver nothing is removed, and the result still reports whether the
                // set is empty.
                clientConnections.RemoveWhere(p => p.EventReceiver == eventReceiver);
                return clientConnections.Count == 0;
            }
        }

        public void ClearClientConnections()
        {
            lock (syncObject)
            {
                clientConnections.Clear();
            }
        }
    }
}
