using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities
{
    /// <summary>What was read from an ONVIF device: maker, model, firmware and its inputs, relays and commands.</summary>
    public class OnvifCapabilities
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Firmware { get; set; }
        public int NumberOfVideoInputs { get; set; }
        public int NumberOfAudioInputs { get; set; }
        public int NumberOfAlarmInputs { get; set; }
        public int NumberOfRelays { get; set; }
        public IList<string> AuxiliaryCommands { get; set; }
    }

    /// <summary>The answer to the ONVIF device information read.</summary>
    public class ManufacturerModelResult
    {
        public AuthenticationState State { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Firmware { get; set; }
    }

    /// <summary>The answer to the ONVIF read of a device's alarm inputs and relays.</summary>
    public class InputsRelaysResult
    {
        public AuthenticationState State { get; set; }
        public int? NumberOfInputs { get; set; }
        public int? NumberOfRelays { get; set; }
    }

    /// <summary>
    /// Reads a device's ONVIF information. No ONVIF client is in the tree, so the read fails (the scan wizard keeps
    /// the device's capabilities as they were).
    /// </summary>
    public static class RetrieveOnvifInformation
    {
        public static Task<Tuple<ManufacturerModelResult, InputsRelaysResult>> ReadOnvifInformationAsync(string networkAddress, string userName, string password, CancellationToken cancellationToken, string scheme)
        {
            var source = new TaskCompletionSource<Tuple<ManufacturerModelResult, InputsRelaysResult>>();
            source.SetException(new NotSupportedException("No ONVIF client is in the tree: " + scheme + "://" + networkAddress));
            return source.Task;
        }
    }

    /// <summary>What a gateway keeps of an attached ONVIF encoder: the source tokens of its relays and inputs.</summary>
    public interface IVsgOnvifEncoderCapabilities
    {
        IList<string> RelaySourceTokens { get; }

        IList<string> InputSourceTokens { get; }

        void CopyFrom(OnvifCapabilities capabilities);
    }
}
