/*
 * Carries the per-device flags and the raw numeric platform and panoramic-mode values returned to
 * GetDeviceCapabilities callbacks. HasSerialPort is nullable, so an unknown value stays distinct
 * from false.
 */
namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public class RcppSubdevice
    {
        public bool IsPtzCamera { get; set; }

        public bool? HasSerialPort { get; set; }

        public int Platform { get; set; }

        public bool IsDewarpingOnClientPossible { get; set; }

        public bool HasVirtualLines { get; set; }

        public int PanoramicMode { get; set; }

        public bool IsInForcePasswordMode { get; set; }

        public bool IsClusteredDevice { get; set; }

        public bool SupportUDPEncrytion { get; set; }
    }
}
