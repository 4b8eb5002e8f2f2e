using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>
    /// A channel (monitor output) of a video decoder.
    /// </summary>
    public interface IDecoderChannel
    {
        /// <summary>Gets the decoder the channel belongs to.</summary>
        IDecoder Decoder { get; }

        /// <summary>Gets the ID of the channel.</summary>
        Guid ID { get; }
    }
}
