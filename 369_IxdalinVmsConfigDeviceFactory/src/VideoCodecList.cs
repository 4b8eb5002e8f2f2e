using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Config.DeviceFactory
{
    /// <summary>The codec combinations an encoder type offers: stream 1's codecs, and for each the codecs stream 2 may have.</summary>
    public class VideoCodecList
    {
        private readonly List<CodecPair> pairs;

        public VideoCodecList(IEnumerable<CodecPair> pairs)
        {
            this.pairs = pairs.ToList();
        }

        public ICollection<int> GetCodec1() => pairs.Select(p => (int)p.CodecStream1).Distinct().ToList();

        public ICollection<int> GetCodec2(int codec1) => pairs.Where(p => p.CodecStream1 == codec1).Select(p => (int)p.CodecStream2).Distinct().ToList();

        /// <summary>Stream 2's first codec with the stream 1 codec; 0 (none) when it has none.</summary>
        public int GetFirstFromCodec2(int codec1) => GetCodec2(codec1).FirstOrDefault();
    }

    public partial class VcsDeviceFactory
    {
        /// <summary>The codecs of a type the table holds: the codec a new encoder of it gets, on both streams.</summary>
        public bool TryGetEncoderCodecs(DeviceDescriptor descriptor, out VideoCodecList codecs)
        {
            var type = Find(descriptor.HardwareType, descriptor.VariantId);
            codecs = type != null && type.IsEncoder ? new VideoCodecList(new[] { new CodecPair(NewEncoderCodec, NewEncoderCodec) }) : null;
            return codecs != null;
        }
    }
}
