using System;
using System.Net;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Wraps recorder and overwrites NetworkAddress and Credentials.
    /// </summary>
    public class FailoverRecorderWrapper : IRecorder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailoverRecorderWrapper" /> class.
        /// </summary>
        /// <param name="recorder">The recorder.</param>
        /// <param name="failoverDevice">The failover device.</param>
        public FailoverRecorderWrapper(IRecorder recorder, INetworkDevice failoverDevice)
        {
            // The address and credentials come from the failover device; ID, instance id and
            // type come from the recorder. All are copied once, here, so later changes to either
            // object do not show. A null argument fails here with a NullReferenceException.
            OperatingRecorder = recorder;
            NetworkAddress = failoverDevice.NetworkAddress;
            InstanceId = recorder.InstanceId;
            ID = recorder.ID;
            Credentials = failoverDevice.Credentials;
            Type = recorder.Type;
        }

        /// <summary>
        /// Gets the actual recorder.
        /// </summary>
        /// <value>The operating recorder.</value>
        public IRecorder OperatingRecorder { get; }

        /// <summary>
        /// Gets the network address.
        /// </summary>
        /// <value>The network address.</value>
        public string NetworkAddress { get; private set; }

        /// <summary>
        /// Gets the credentials.
        /// </summary>
        /// <value>The credentials.</value>
        public NetworkCredential Credentials { get; private set; }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public Guid ID { get; private set; }

        /// <summary>
        /// Gets the instance identifier.
        /// </summary>
        /// <value>The instance identifier.</value>
        public InstanceId InstanceId { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public IRecorderType Type { get; private set; }

        /// <summary>
        /// Gets the failover device.
        /// </summary>
        /// <returns>Always null</returns>
        public IRecorder GetFailover()
        {
            // Returning null ends the failover chain at this wrapper.
            return null;
        }
    }
}
