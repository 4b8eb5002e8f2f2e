using System;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    ///     Informs that the connection state of a decoder has changed.
    /// </summary>
    public class DecoderConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderConnectionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="decoderId">The unique identifier of the decoder.</param>
        /// <param name="state">The connection state of the decoder.</param>
        public DecoderConnectionStateChangedEventArgs(Guid decoderId, DecoderConnectionState state)
        {
            // Both values are stored as given. No check is made on the identifier, so an empty
            // Guid passes through to handlers.
            DecoderId = decoderId;
            State = state;
        }

        /// <summary>
        /// Gets the unique identifier of the decoder.
        /// </summary>
        /// <value>
        /// The unique identifier of the decoder.
        /// </value>
        public Guid DecoderId { get; private set; }

        /// <summary>
        /// Gets the <see cref="DecoderConnectionState" />.
        /// </summary>
        /// <value>
        /// <see cref="DecoderConnectionState" />.
        /// </value>
        public DecoderConnectionState State { get; private set; }
    }
}
