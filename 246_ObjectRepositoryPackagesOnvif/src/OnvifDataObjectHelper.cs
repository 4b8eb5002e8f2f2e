using System;
using System.Collections.Generic;
using System.Linq;

using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// Extension helpers for ONVIF relay and input slots on a streaming gateway. Slot numbers run
    /// from 1 to the matching maximum; 0 is never handed out.
    /// </summary>
    public static class OnvifDataObjectHelper
    {
        /// <summary>
        /// Upper bound on VSG relay slot numbers; the upgrade to major version 5 uses it as well,
        /// so changing it changes both allocation and upgrade.
        /// </summary>
        public const int MaxNumberOfRelayAllowed = 255;
        public const int MaxNumberOfInputAllowed = 255;

        /// <summary>
        /// Prefixes for relay and input tokens that GARTEVO generates
        /// </summary>
        private const string defaultRelayTokenPrefix = "GARTEVO_RELAY_";
        /// <summary>
        /// The upgrade to major version 5 builds tokens with its own copies of these prefixes, so
        /// both places must stay in step.
        /// </summary>
        private const string defaultInputTokenPrefix = "GARTEVO_INPUT_";


        /// <summary>
        /// Returns the default relay token to use in the VSG.
        /// </summary>
        /// <param name="relayNumber">The VSG relay number to use for the token.</param>
        public static string GetDefaultRelayToken(int relayNumber)
        {
            // The token uses the number it is given, e.g. 7 gives "GARTEVO_RELAY_7"; callers decide
            // whether that is a VSG slot or a device relay number.
            return defaultRelayTokenPrefix + relayNumber.ToString();
        }

        /// <summary>
        /// Returns the default input token to use in the VSG.
        /// </summary>
        /// <param name="inputNumber">The VSG input number to use for the token.</param>
        public static string GetDefaultInputToken(int inputNumber)
        {
            return defaultInputTokenPrefix + inputNumber.ToString();
        }

        /// <summary> 
        /// Returns true if the VSG contains count available IO lines. Returns the available IO lines as a list of integers. 
        /// </summary> 
        /// <param name="streamingGatewayDO">The streaming gateway in which to search IO lines</param> 
        /// <param name="count">The number of required IO lines</param> 
        /// <param name="freeNumbers">The list of VSG line numbers corresponding to the required number of free relays</param> 
        public static bool TryGetGatewayOnvifRelayNumbers(this StreamingGatewayDataObject streamingGatewayDO, int count, out IList<int> freeNumbers)
        {
            // Only OnvifRelayDataObject entries take part; other relay types on the gateway are
            // skipped and never count as taken.
            var ongoingIds = new List<int>();
            var freeIds = new List<int>();
            if (streamingGatewayDO == null)
                throw new ArgumentNullException("streamingGatewayDO");
            foreach (RelayDataObject relayDO in streamingGatewayDO.RelayDataObjects)
            {
                OnvifRelayDataObject onvifRelay = relayDO as OnvifRelayDataObject;
                if (onvifRelay == null)
                    continue;
                ongoingIds.Add(onvifRelay.VsgRelayId);
            }
            // Scans upward from 1 and stops once count free slots are found, so the lowest free
            // numbers come back in ascending order. Example: taken {1,2,4} and count 2 gives
            // [3,5].
            for (int i = 1; i <= MaxNumberOfRelayAllowed; ++i)
            {
                if (!ongoingIds.Contains(i))
                    freeIds.Add(i);
                // With count 0 or less this is true on the first pass, so slot 1 is added only if
                // it is free and the method returns true.
                if (freeIds.Count >= count)
                    break;
            }
            // When fewer than count slots are free, the partial list is still returned through
            // freeNumbers, along with false.
            freeNumbers = freeIds;
            bool result = freeNumbers.Count >= count;
            return result;
        }

        /// <summary> 
        /// Returns true if the VSG contains count available IO lines. Returns the available IO lines as a list of integers. 
        /// </summary> 
        /// <param name="streamingGatewayDO">The streaming gateway in which to search IO lines</param> 
        /// <param name="count">The number of required IO lines</param> 
        /// <param name="freeNumbers">The list of VSG line numbers corresponding to the required number of free inputs</param> 
        public static bool TryGetGatewayOnvifInputNumbers(this StreamingGatewayDataObject streamingGatewayDO, int count, out IList<int> freeNumbers)
        {
            // Same scan as the relay version, applied to OnvifEncoderInputDataObject entries with
            // MaxNumberOfInputAllowed as the bound.
            var ongoingIds = new List<int>();
            var freeIds = new List<int>();
            if (streamingGatewayDO == null)
                throw new ArgumentNullException("streamingGatewayDO");
            foreach (InputDataObject inputDO in streamingGatewayDO.InputDataObjects)
            {
                OnvifEncoderInputDataObject onvifInput = inputDO as OnvifEncoderInputDataObject;
                if (onvifInput == null)
                    continue;
                ongoingIds.Add(onvifInput.VsgInputId);
            }
            // Example: taken {1,3} and count 3 gives [2,4,5]. If more than 255 are requested, the
            // list stops at the free slots up to 255 and the method returns false.
            for (int i = 1; i <= MaxNumberOfInputAllowed; ++i)
            {
                if (!ongoingIds.Contains(i))
                    freeIds.Add(i);
                if (freeIds.Count >= count)
                    break;
            }
            freeNumbers = freeIds;
            bool result = freeNumbers.Count >= count;
            return result;
        }

    }
}
