using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities
{
    /// <summary>
    /// Why reading a device's ONVIF capabilities failed. No file names a value.
    /// </summary>
    public enum OnvifCapabilitiesReadingFailedReason
    {
    }

    public partial class OnvifCapabilitiesReadingFailedException
    {
        public OnvifCapabilitiesReadingFailedException(OnvifCapabilitiesReadingFailedReason reason, Exception innerException)
            : base(null, innerException)
        {
            Reason = reason;
        }
    }
}
