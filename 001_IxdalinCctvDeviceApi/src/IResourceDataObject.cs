using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A resource (document, map) held in the configuration.
    /// </summary>
    public interface IResourceDataObject
    {
        /// <summary>Gets the ID of the server the resource belongs to.</summary>
        Guid ServerId { get; }
    }
}
