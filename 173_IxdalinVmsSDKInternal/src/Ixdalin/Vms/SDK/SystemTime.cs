/*
 * Carries time zone data for the SDK. SystemTimeInfo pairs a TimeZoneInfo with whether it belongs
 * to the server or to the client. SdkException wraps another exception and keeps that exception's
 * message.
 */
namespace Ixdalin.Vms.SDK
{
    using System;
    using System.Collections.Generic;

    public enum SystemInfoKind
    {
        Server,
        Client,
    }

    /// <summary>
    /// The time zone of the server or of the client.
    /// </summary>
    [Serializable]
    public class SystemTimeInfo
    {
        public SystemTimeInfo(TimeZoneInfo timeZoneInfo, SystemInfoKind kind)
        {
            this.TimeZoneInfo = timeZoneInfo;
            this.Kind = kind;
        }

        public TimeZoneInfo TimeZoneInfo { get; private set; }

        public SystemInfoKind Kind { get; private set; }
    }

    public interface ISystemTimeManager
    {
        IEnumerable<SystemTimeInfo> GetSystemTimeInfo();
    }

    /// <summary>
    /// Wraps any failure of an SDK call.
    /// </summary>
    [Serializable]
    public class SdkException : Exception
    {
        /// <summary>
        /// innerException must not be null, because its Message is read for the base constructor.
        /// </summary>
        public SdkException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        /// <summary>
        /// Used when the [Serializable] exception is deserialized, for example across an
        /// application domain boundary.
        /// </summary>
        protected SdkException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
