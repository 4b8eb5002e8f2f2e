using System.Collections.Generic;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Providing <see cref="IDecoderService"/>s
    /// </summary>
    internal class DecoderServiceProvider : IDecoderServiceProvider
    {
        /// <summary>
        /// The sequence is enumerated on every call, and its order decides which service wins when
        /// several match.
        /// </summary>
        private readonly IEnumerable<IDecoderService> decoderServices;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderServiceProvider" /> class.
        /// </summary>
        /// <param name="decoderServices">The decoder services.</param>
        public DecoderServiceProvider(IEnumerable<IDecoderService> decoderServices)
        {
            this.decoderServices = decoderServices;
        }

        /// <summary>
        /// Every service is initialised in order. An exception from one service stops the rest from
        /// being initialised.
        /// </summary>
        public void Init()
        {
            foreach (IDecoderService ds in decoderServices)
            {
                ds.Init();
            }
        }

        /// <summary>
        /// A null camera is never compatible. Otherwise the first service whose WorksWith accepts
        /// the camera makes this return true.
        /// </summary>
        public bool HasCompatibleDecoderService(AmgCameraData cam)
        {
            if (cam == null)
            {
                return false;
            }

            foreach (IDecoderService ds in decoderServices)
            {
                if (ds.WorksWith(cam))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the decoder service that works with the specified channel.
        /// </summary>
        /// <param name="decChannel">The dec channel.</param>
        /// <returns>The matching decoder service, or null if there is none.</returns>
        public IDecoderService DecoderService(IDecoderChannel decChannel)
        {
            // The first service that accepts the channel is returned, and later matches are
            // ignored. If none matches, the result is null, so callers must handle that.
            foreach (IDecoderService ds in decoderServices)
            {
                if (ds.WorksWith(decChannel))
                {
                    return ds;
                }
            }

            return null;
        }
    }
}
