using System;
using System.Net;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Wraps a recorder and replaces its credentials.
    /// </summary>
    public class RecorderWrapperWithNewCredentials : IRecorder, INetworkDevice
    {
        /// <summary>
        /// The wrapped recorder.
        /// </summary>
        private readonly IRecorder recorder;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderWrapperWithNewCredentials" /> class.
        /// </summary>
        /// <param name="recorder">The recorder to wrap.</param>
        /// <param name="networkCredential">The credentials to use instead of the recorder's credentials.</param>
        public RecorderWrapperWithNewCredentials(IRecorder recorder, NetworkCredential networkCredential)
        {
            // The recorder is checked first, so when both arguments are null the exception names
            // recorder.
            if (recorder == null)
            {
                throw new ArgumentNullException("recorder");
            }

            this.recorder = recorder;

            if (networkCredential == null)
            {
                throw new ArgumentNullException("networkCredential");
            }

            Credentials = networkCredential;
        }

        /// <summary>
        /// Gets the ID of the wrapped recorder.
        /// </summary>
        public Guid ID
        {
            get
            {
                // Identity, type and address are forwarded on every read, so they follow the
                // wrapped recorder; only Credentials is replaced.
                return this.recorder.ID;
            }
        }

        /// <summary>
        /// Gets the instance identifier of the wrapped recorder.
        /// </summary>
        public InstanceId InstanceId
        {
            get
            {
                return this.recorder.InstanceId;
            }
        }

        /// <summary>
        /// Gets the type of the wrapped recorder.
        /// </summary>
        public IRecorderType Type
        {
            get
            {
                return this.recorder.Type;
            }
        }

        /// <summary>
        /// Gets the network address of the wrapped recorder.
        /// </summary>
        public string NetworkAddress
        {
            get
            {
                return this.recorder.NetworkAddress;
            }
        }

        /// <summary>
        /// Gets the replaced credentials.
        /// </summary>
        public NetworkCredential Credentials { get; }

        /// <summary>
        /// Gets the failover recorder of the wrapped recorder, using the replaced credentials.
        /// </summary>
        /// <returns>The wrapped failover recorder or null if there is none.</returns>
        public IRecorder GetFailover()
        {
            var failover = this.recorder.GetFailover();
            if (failover == null)
            {
                return null;
            }

            // Each failover is wrapped with the same credentials, so every recorder reached by
            // chaining GetFailover uses the replaced credentials. Null still means there is no
            // failover.
            return new RecorderWrapperWithNewCredentials(failover, Credentials);
        }
    }
}
