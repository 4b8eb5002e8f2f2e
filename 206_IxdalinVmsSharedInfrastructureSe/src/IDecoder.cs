using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>
    /// A video decoder.
    /// </summary>
    public interface IDecoder
    {
        /// <summary>Gets the ID of the decoder.</summary>
        Guid ID { get; }
    }
}
