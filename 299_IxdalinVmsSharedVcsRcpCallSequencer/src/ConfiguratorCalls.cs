/*
 * Builds the sequencer calls that write encoder configuration over RCP+ and queues them on a
 * session. Each factory method fills an RcpOutputStream payload and wraps it in a SequencerCall.
 * The call carries the op code from ConfiguratorOpCodes, a 16-bit number (channel or preset index,
 * else 0) and a user-data object. The caller then hands the calls to AddBlockingList, which adds
 * them to the session in order.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer
{
    /// <summary>The RCP+ op codes of the encoder configuration calls (192's configurator commands).</summary>
    public static class ConfiguratorOpCodes
    {
        /// <summary>
        /// The values are the op codes sent with each call; changing one changes which device
        /// setting a call addresses.
        /// </summary>
        public const uint ConfCapabilityList = 0xff10;
        public const uint ConfRecMgnt = 0x0a4b;
        public const uint ConfSecureMulticast = 0x0b23;
        public const uint ConfCoderBaseOperationMode = 0x0ad7;
        public const uint ConfQualityPresetName = 0x0a58;
        public const uint ConfQualityResolution = 0x0a59;
        public const uint ConfQualityEncodingInterval = 0x0a5a;
        public const uint ConfQualityBandwidthMax = 0x0a5b;
        public const uint ConfQualityIFrameDistance = 0x0a5c;
        public const uint ConfVideoBitrateAveragingPeriod = 0x0b4a;
        public const uint ConfAvcBitrateOptimization = 0x0b4b;
    }

    /// <summary>The encoder configuration calls and the session's blocking list, in the form 192's commands call them.</summary>
    public static class ConfiguratorCalls
    {
        /// <summary>
        /// Adds the calls in enumeration order, each with the flag true. An empty sequence adds
        /// nothing, and a null one throws from the foreach.
        /// </summary>
        public static void AddBlockingList(this ISequencerSession session, IEnumerable<ISequencerCall> calls)
        {
            foreach (ISequencerCall call in calls)
            {
                session.Add(call, true);
            }
        }

        public static ISequencerCall CreateGetCapabilityListCall(this IRcpCallFactory factory, RcpResponseCallback callback, object userData)
        {
            // This is the only read call here: it has no payload and number 0. CreateResponse
            // makes a fresh VcsCapabilityList for each response, and the callback receives it with
            // the given user data.
            return new SequencerCall(ConfiguratorOpCodes.ConfCapabilityList, 0, null, userData) { CreateResponse = () => new VcsCapabilityList(), Callback = callback };
        }

        public static ISequencerCall CreateSetConfRecMgntCall(this IRcpCallFactory factory, VcsRecordingManagement recordingManagement)
        {
            // The enum's numeric value goes out as the single uint of the payload, with number 0.
            return Write(ConfiguratorOpCodes.ConfRecMgnt, 0, (uint)recordingManagement);
        }

        public static ISequencerCall CreateSetSecureMulticast(this IRcpCallFactory factory, bool securedMulticast)
        {
            var payload = new RcpOutputStream();
            // The bool is written as an RCP flag, and the same bool travels as the call's user
            // data.
            payload.writeFlag(securedMulticast);
            return new SequencerCall(ConfiguratorOpCodes.ConfSecureMulticast, 0, payload, securedMulticast);
        }

        public static ISequencerCall CreateSetCoderBaseOperationMode(this IRcpCallFactory factory, int channel, IList<VcsBaseOperationMode> modes)
        {
            var payload = new RcpOutputStream();
            // Writes one uint per mode, in list order. An empty list sends an empty payload, and a
            // null list throws here.
            foreach (VcsBaseOperationMode mode in modes)
            {
                payload.writeULong((uint)mode);
            }

            // The channel becomes the call number, and the mode list itself is the user data.
            return new SequencerCall(ConfiguratorOpCodes.ConfCoderBaseOperationMode, (ushort)channel, payload, modes);
        }

        public static ISequencerCall CreateSetQualityPresetNameCall(this IRcpCallFactory factory, int index, string name)
        {
            var payload = new RcpOutputStream();
            payload.writeString(name);
            // The preset index is the call number, and the name is both the payload string and the
            // user data.
            return new SequencerCall(ConfiguratorOpCodes.ConfQualityPresetName, (ushort)index, payload, name);
        }

        public static ISequencerCall CreateSetQualityResolutionCall(this IRcpCallFactory factory, int index, VcsSpatialResolution resolution)
        {
            return Write(ConfiguratorOpCodes.ConfQualityResolution, index, (uint)resolution);
        }

        public static ISequencerCall CreateSetQualityEncodingIntervalCall(this IRcpCallFactory factory, int index, int interval)
        {
            return Write(ConfiguratorOpCodes.ConfQualityEncodingInterval, index, (uint)interval);
        }

        public static ISequencerCall CreateSetQualityBandwidthMaxCall(this IRcpCallFactory factory, int index, int bandwidth)
        {
            return Write(ConfiguratorOpCodes.ConfQualityBandwidthMax, index, (uint)bandwidth);
        }

        public static ISequencerCall CreateSetQualityIFrameDistanceCall(this IRcpCallFactory factory, int index, int distance)
        {
            return Write(ConfiguratorOpCodes.ConfQualityIFrameDistance, index, (uint)distance);
        }

        public static ISequencerCall CreateSetVideoBitrateAveragingPeriod(this IRcpCallFactory factory, int index, int period)
        {
            return Write(ConfiguratorOpCodes.ConfVideoBitrateAveragingPeriod, index, (uint)period);
        }

        public static ISequencerCall CreateSetAvcBitrateOptimization(this IRcpCallFactory factory, int index, int mode)
        {
            return Write(ConfiguratorOpCodes.ConfAvcBitrateOptimization, index, (uint)mode);
        }

        /// <summary>
        /// The single-value setters share this helper: one uint goes in the payload, and the value
        /// again serves as user data. In an unchecked context the casts wrap, so number 65537
        /// becomes 1 and value -1 becomes 4294967295.
        /// </summary>
        private static ISequencerCall Write(uint opCode, int number, uint value)
        {
            var payload = new RcpOutputStream();
            payload.writeULong(value);
            return new SequencerCall(opCode, (ushort)number, payload, value);
        }
    }
}
