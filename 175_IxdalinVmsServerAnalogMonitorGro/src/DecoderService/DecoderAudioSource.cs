namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Data needed to start an decoder audio source.
    /// </summary>
    public sealed class DecoderAudioSource : DecoderSourceBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DecoderAudioSource" /> class.
        /// </summary>
        public DecoderAudioSource(string connectionUri, byte quadPos, byte inputNumber, string userRolePassword) : base(connectionUri, quadPos, inputNumber, userRolePassword)
        {
        }
    }
}
