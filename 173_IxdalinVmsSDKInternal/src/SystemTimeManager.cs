/*
 * Turns the serialized server and client time zone strings into a list of SystemTimeInfo. The
 * server entry always comes first, and a client entry is added only when its string is not empty.
 * Any failure, including a malformed string, comes out as an SdkException that wraps the original.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implements the ISystemTimeManager interface.
    /// </summary>
    internal class SystemTimeManager : ISystemTimeManager
    {
        /// <summary>
        ///     System time info serializer.
        /// </summary>
        private readonly ISystemTimeInfoSerializer systemTimeInfoSerializer;

        /// <summary>
        ///     Internal constructor.
        /// </summary>
        /// <param name="systemTimeInfoSerializer">The system time info serializer.</param>
        internal SystemTimeManager(ISystemTimeInfoSerializer systemTimeInfoSerializer)
        {
            // A null serializer is not rejected here. It only fails later, inside
            // GetSystemTimeInfo, where it is wrapped in an SdkException.
            this.systemTimeInfoSerializer = systemTimeInfoSerializer;
        }

        /// <summary>
        /// Gets the system time info.
        /// </summary>
        /// <returns>Returns a list containing the SystemTimeInfo objects.</returns>
        /// <exception cref="SdkException">Is thrown when any exception occurs during getting SystemTimeInfo objects..</exception>
        public IEnumerable<SystemTimeInfo> GetSystemTimeInfo()
        {
            try
            {
                var result = new List<SystemTimeInfo>();
                // The server string is required: a null or malformed value throws, and the catch
                // below wraps it.
                var timeZoneInfo = TimeZoneInfo.FromSerializedString(this.systemTimeInfoSerializer.ServerTimeZoneInfo);
                result.Add(new SystemTimeInfo(timeZoneInfo, SystemInfoKind.Server));

                var clientTimeZoneInfoString = this.systemTimeInfoSerializer.ClientTimeZoneInfo;
                // Only an empty string skips the client entry, leaving a one-element list. A null
                // string does not equal string.Empty, so it reaches FromSerializedString and
                // throws.
                if (!string.Empty.Equals(clientTimeZoneInfoString))
                {
                    timeZoneInfo = TimeZoneInfo.FromSerializedString(clientTimeZoneInfoString);
                    result.Add(new SystemTimeInfo(timeZoneInfo, SystemInfoKind.Client));
                }

                return result;
            }
            catch (Exception e)
            {
                // Wraps every exception, so callers need to catch SdkException alone.
                throw new SdkException(e);
            }
        }
    }
}
