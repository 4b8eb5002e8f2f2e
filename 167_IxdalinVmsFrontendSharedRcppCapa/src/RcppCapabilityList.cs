/*
 * Holds counts of a device's video, audio, input, relay and serial-port endpoints plus a UDP
 * encryption flag, as returned to GetCapabilityList callbacks.
 */
namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public class RcppCapabilityList
    {
        public int NumberOfVideoIn { get; set; }

        public int NumberOfVideoOut { get; set; }

        public int NumberOfAudioIn { get; set; }

        public int NumberOfAudioOut { get; set; }

        public int NumberOfInputs { get; set; }

        public int NumberOfRelays { get; set; }

        public int NumberOfSerialPorts { get; set; }

        public bool SupportUDPEncryption { get; set; }
    }
}
