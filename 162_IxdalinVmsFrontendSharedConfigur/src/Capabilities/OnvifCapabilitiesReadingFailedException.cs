/*
 * Exception reporting a failure to read ONVIF capabilities, carrying an
 * OnvifCapabilitiesReadingFailedReason alongside the usual message and inner exception, and marked
 * serializable.
 */
using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities
{
    [Serializable]
    public partial class OnvifCapabilitiesReadingFailedException : Exception
    {
        /// <summary>
        /// Chains to the constructor that takes a reason plus a second argument, passing null for
        /// it.
        /// </summary>
        public OnvifCapabilitiesReadingFailedException(
            OnvifCapabilitiesReadingFailedReason reason)
            : this(reason, null)
        {
        }

        public OnvifCapabilitiesReadingFailedException()
        {
        }

        public OnvifCapabilitiesReadingFailedException(string message)
            : base(message)
        {
        }

        public OnvifCapabilitiesReadingFailedException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        protected OnvifCapabilitiesReadingFailedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Get-only, so only a constructor can set it; constructors without a reason leave the
        /// enum's default value.
        /// </summary>
        public OnvifCapabilitiesReadingFailedReason Reason { get; }

        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Adds Reason under the key "Reason" after the base fields, so it is written with the
            // serialized exception.
            info.AddValue("Reason", Reason);
        }
    }
}
