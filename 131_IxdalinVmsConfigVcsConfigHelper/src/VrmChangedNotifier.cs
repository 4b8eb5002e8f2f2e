using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.Editor;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    /// <summary>
    /// Tells registered editors about recorder changes. Each editor is registered at most once.
    /// </summary>
    public class VrmChangedNotifier : IDeviceChangedNotifier
    {
        private readonly List<INotifiableDeviceEditor> subscribers = new List<INotifiableDeviceEditor>();
        private readonly object syncObject = new object();

        public void Register(INotifiableDeviceEditor receiver)
        {
            lock (syncObject)
            {
                if (!subscribers.Contains(receiver))
                {
                    subscribers.Add(receiver);
                }
            }
        }

        public void Unregister(INotifiableDeviceEditor receiver)
        {
            lock(syncObject)
            {
                subscribers.Remove(receiver);
            }
        }

        public void RaiseDeviceChanged(BaseVrmDataObject vrm)
        {
            // Why 'lock is here?
            // The method might be invoked from a background thread.
            // The receivers of this event are UI components and calls "Register" and "Unregister" during the run
            // of this method.
            // Calling "Register" and "Unregister" during the run of this method would result in an exception,
            // because the list of subscribers would have changes.
            // To prevent such exceptions, we lock here, get the list of Subscribers, release the lock and
            // iterate through the list of Subscribers AFTER the lock has been released.
            IEnumerable<INotifiableDeviceEditor> subscribersCopy;

            lock (syncObject)
            {
                if (subscribers.Count == 0)
                    return;

                // The snapshot lets subscribers Register or Unregister while they are being
                // notified.
                subscribersCopy = subscribers.ToList();
            }

            foreach (var subscriber in subscribersCopy)
            {
                subscriber.DeviceChanged(vrm);
            }
        }
    }
}
