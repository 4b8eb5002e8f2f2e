/*
 * Presents the encoder and decoder data objects held by an ObjectBroker as a sequence of
 * ISDKDevice. Each enumeration copies the current objects into an array under the broker's lock,
 * so callers iterate a snapshot. If reading the repository throws, the error is logged and an
 * empty sequence is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Config.IdlePinger.Imp
{
    public class SDKDeviceEnumerable : ISDKDeviceEnumerable
    {
        private static ILog logger = LogManager.GetLogger(typeof(SDKDeviceEnumerable));

        private readonly ObjectBroker broker;

        public SDKDeviceEnumerable(ObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>
        /// Exposes the broker's lock so callers can synchronise with the same object used during
        /// the snapshot.
        /// </summary>
        public object SyncRoot
        {
            get { return broker.SyncRoot; }
        }

        private ISDKDevice[] GetDevices()
        {
            var devices = new ArrayList();
            try
            {
                lock (broker.SyncRoot)
                {
                    // Encoders are collected before decoders, which fixes the enumeration order.
                    foreach (VcsEncoderDeviceDataObject encoder in broker[typeof(VcsEncoderDeviceDataObject)])
                    {
                        devices.Add(encoder);
                    }

                    foreach (VcsDecoderDeviceDataObject decoder in broker[typeof(VcsDecoderDeviceDataObject)])
                    {
                        devices.Add(decoder);
                    }
                }
            }
            catch (Exception e)
            {
                logger.InfoFormat("repository access unavailable\n{0}", e.Message);
                // Objects collected before the failure are discarded, so the result is empty
                // rather than partial.
                devices.Clear();
            }
            // Every collected object must implement ISDKDevice for this typed copy to succeed.
            return (ISDKDevice[])devices.ToArray(typeof(ISDKDevice));
        }

        /// <summary>
        /// The iterator is lazy, so the snapshot is taken when iteration begins, not when
        /// GetEnumerator is called.
        /// </summary>
        public IEnumerator<ISDKDevice> GetEnumerator()
        {
            foreach (var device in GetDevices())
            {
                yield return device;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
