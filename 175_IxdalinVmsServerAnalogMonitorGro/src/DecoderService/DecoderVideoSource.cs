using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Data needed to start a decoder video source.
    /// </summary>
    public sealed class DecoderVideoSource : DecoderSourceBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DecoderVideoSource" /> class.
        /// </summary>
        public DecoderVideoSource(string connectionUri,
                                  byte layout,
                                  byte quadPos,
                                  byte inputNumber,
                                  VcsVideoOperationMode videoOperationMode,
                                  string osdText,
                                  int streamToUse,
                                  string userRolePassword,
                                  bool isVsgCamera,
                                  DecoderDewarperState dewarperState) : base(connectionUri, quadPos, inputNumber, userRolePassword)
        {
            VideoOperationMode = videoOperationMode;
            OsdText = osdText;
            IsVsgCamera = isVsgCamera;
            // A stream value of -1 maps to stream 0, and any other value is kept. For example, -1
            // gives 0, 0 gives 0 and 2 gives 2.
            StreamNumber = streamToUse == -1 ? 0 : streamToUse;
            Layout = layout;
            // This may be null, and no default state is created here.
            DewarperState = dewarperState;
        }

        /// <summary>
        ///     The OSD text for the current source.
        /// </summary>
        public string OsdText { get; private set; }

        /// <summary>
        ///     Specifies which stream to use.
        /// </summary>
        public int StreamNumber { get; private set; }

        /// <summary>
        ///     Gets the video operation mode.
        /// </summary>
        /// <value>
        ///     The video operation mode.
        /// </value>
        public VcsVideoOperationMode VideoOperationMode { get; private set; }

        /// <summary>
        /// Gets the layout.
        /// </summary>
        public byte Layout { get; }

        /// <summary>
        /// Gets a value indicating whether this is a VSG camera.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is VSG camera; otherwise, <c>false</c>.
        /// </value>
        public bool IsVsgCamera { get; }

        /// <summary>
        /// Gets the state of the dewarper.
        /// </summary>
        /// <value>
        /// The state of the dewarper.
        /// </value>
        public DecoderDewarperState DewarperState { get; }
    }
}
