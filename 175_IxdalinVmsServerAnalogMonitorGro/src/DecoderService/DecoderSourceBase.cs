namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Basic properties for decoder sources.
    /// </summary>
    public abstract class DecoderSourceBase
    {
        /// <summary>
        /// The <see cref="ConnectionUri"/> describes the source.
        /// </summary>
        public string ConnectionUri;

        /// <summary>
        /// Used when the source is a VSG. Specifies which stream should be received. 0..3
        /// </summary>
        public byte InputNumber;

        /// <summary>
        /// The quad position at which the source is.
        /// </summary>
        public byte QuadPos;

        /// <summary>
        /// The password for the user role.
        /// </summary>
        public string UserRolePassword;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DecoderSourceBase" /> class.
        /// </summary>
        protected DecoderSourceBase(string connectionUri, byte quadPos, byte inputNumber, string userRolePassword)
        {
            // Values are stored as given, with no validation. Because these are public fields,
            // callers can change them after construction.
            ConnectionUri = connectionUri;
            QuadPos = quadPos;
            InputNumber = inputNumber;
            UserRolePassword = userRolePassword;
        }
    }
}
