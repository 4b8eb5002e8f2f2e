using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Shared.Vcs.VcsRcpWrapper;
using Ixdalin.Vms.Shared.VcsServices;
using log4net;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Proxy class to use correct VCS calls
    /// </summary>
    public sealed class VcsDecoderProxy : IDecoderProxy, IDisposable
    {
        #region Private Variables
        private readonly IVcsRcpDevice vcsRcpDevice;
        private readonly ICallSequencerManager callSequencerManager;
        private readonly Guid decoderId;
        private readonly string decoderDisplayName;

        private readonly string protocol;

        private readonly ushort decoderChannelNumber;
        private readonly string ipAddress;
        private readonly string userName;
        private readonly string password;
        private readonly bool supportAnyStream;
        private readonly bool useConnectUrlCommand;
        private readonly int deviceType;
        private readonly bool supportsAudio;
        private readonly int osdYPosition;
        private DecoderAudioSource connectedAudio;
        private uint audioSessionId;
        private DecoderConnectionState connectionState;
        private bool isDisposed;
        private readonly MatchEvaluator ConnectionStringEvaluator = PasswordObfuscator;
        private readonly object syncSessionData = new object();
        private readonly object syncConnectionState = new object();
        private readonly Dictionary<int, DecoderVideoSource> quadPos2DisplayedCamera = new Dictionary<int, DecoderVideoSource>();
        private readonly Dictionary<int, uint> quadPos2VideoSessionId = new Dictionary<int, uint>(); // Holds the VCS session IDs for the video in one quad cell, might contain 0 if video was stopped (failed) or an SessionResult.SessionClosed was triggered previously.
        private readonly Dictionary<int, List<uint>> quadPos2NotControllableSessionIds = new Dictionary<int, List<uint>>(); // Holds VCS session IDs which were started outside VMS.
        private readonly Dictionary<ushort, string> line2OsdText = new Dictionary<ushort, string>();
        private volatile int audioVolume = -1; // Holds the latest actually applied volume of the VCS or -1 if not applied previously.
        /// <summary>
        /// Read from callback threads, hence volatile.
        /// </summary>
        private volatile int maxDeviceAudioVolume = -1; // Holds the maximum allowed volume of the device. Keep in mind that some device volumes like 255 of VIDEOJET decoder (localAudioSource) are manually limited by VMS to 100. Thus -1 instead of 0.
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="VcsDecoderProxy"/> class.
        /// </summary>
        /// <param name="callSequencerManager">The call sequencer manager.</param>
        /// <param name="vcsRcpDevice">The device.</param>
        /// <param name="decoderDataObject">The decoder Data object.</param>
        /// <param name="decoderChannelDataObject">The decoder Data object.</param>
        public VcsDecoderProxy(ICallSequencerManager callSequencerManager, IVcsRcpDevice vcsRcpDevice, VideoSDKDecoderDataObject decoderDataObject,
            VideoSDKDecoderChannelDataObject decoderChannelDataObject)
        {
            this.callSequencerManager = callSequencerManager;
            this.vcsRcpDevice = vcsRcpDevice;

            decoderId = decoderChannelDataObject.Id;
            decoderChannelNumber = (ushort)decoderChannelDataObject.MonitorNumber;
            decoderDisplayName = decoderChannelDataObject.DisplayName;

            protocol = decoderDataObject.Protocol;

            ipAddress = VcsHelper.GetIpAddressAsString(decoderDataObject.ConnectionString);
            userName = VcsHelper.GetUserName(decoderDataObject.ConnectionString);
            password = VcsHelper.GetPassword(decoderDataObject.ConnectionString);

            // Audio is supported only when the channel's decoder is a VCS device that reports
            // HasAudio. A null channel or decoder means no audio.
            supportsAudio = SupportsAudio(decoderChannelDataObject);
            // 255 places the OSD at the bottom and 0 at the top.
            osdYPosition = decoderChannelDataObject.DisplayOsdOnBottom ? 255 : 0;
            deviceType = decoderDataObject.DeviceType;
            supportAnyStream = IsAnyStreamSupported();
            useConnectUrlCommand = IsConnectUrlCommandRequired(decoderDataObject);

            vcsRcpDevice.ConnectionChangedEvent += OnDecoderConnectionStateChanged;
            // The foreign-session list is fetched once at construction in its own session. It is
            // refreshed only by this call.
            GetNotControllableActiveConnectionsAsynchronously();

            Logger.InfoFormat("VcsDecoderProxy created | decoder '{0}' | ip '{1}' | channel '{2}' | supports audio '{3}'",
                    decoderDisplayName, ipAddress, decoderChannelNumber, supportsAudio);
        }

        /// <summary>
        /// Only the VJTXDXF device type allows the any-stream flag. UseAnyStream has no effect on
        /// other device types.
        /// </summary>
        private bool IsAnyStreamSupported() => deviceType == DteVjtxdxf;

        /// <summary>
        /// The VJD-8000 always needs connect_url. Other secured decoders need it too, except
        /// VJTXDXF and VIPXD, which keep the plain connect command.
        /// </summary>
        private bool IsConnectUrlCommandRequired(VideoSDKDecoderDataObject decoderDataObject) => decoderDataObject.DeviceType == DteVideoJetDecoder8000 // VJD-8000 has no support for 'connect' command at all
            || (IsConnectionSecured() && decoderDataObject.DeviceType != DteVjtxdxf // encrypted decoder models need to use 'connect_url' version as described in docs for encrypted devices, otherwise 'connect' command failed
            && decoderDataObject.DeviceType != DteVipxd); // VIPXD device uses 'connect secured' by default even with insecure connection

        /// <summary>
        /// Secured means the device protocol equals "https", ignoring case. Any other value,
        /// including null, counts as insecure.
        /// </summary>
        private bool IsConnectionSecured() => string.Compare(protocol, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase) == 0;

        /// <summary>
        /// Gets if the device supports the receival of audio from cameras.
        /// </summary>
        /// <param name="decChannel">Decoder channel to check</param>
        /// <returns>True if the device supports the receival of audio</returns>
        public bool SupportsAudio(IDecoderChannel decChannel)
        {
            // The pattern variable vcsDevice is assigned only when the cast succeeds, which is the
            // only case that reaches the return below.
            if (decChannel == null || decChannel.Decoder == null || !(decChannel.Decoder is ObjectRepository.Packages.Vcs.IVcsDevice vcsDevice))
            {
                return false;
            }

            return vcsDevice.HasAudio;
        }
        #endregion

        /// <summary>
        /// Only a VJD-8000 reached without HTTPS gets its password masked, and only in the
        /// connect_url text. Other devices and secured connections pass the URI unchanged.
        /// </summary>
        bool IsPasswordObfuscationRequired() => deviceType == DteVideoJetDecoder8000 && !IsConnectionSecured(); // Connection string for VJD-8000 without encryption contains plain text  password. Need to obfuscate it

        string ObfuscatePassword(string connectionString)
        {
            if (IsPasswordObfuscationRequired())
            {
                try
                {
                    // '?' after '.*' is important to obtain the shortest match in regular expression. Otherwise a password obfuscation might not be applied as expected
                    // RegexOptions.Compiled is not used for performance improvement as the regex will be used only once
                    connectionString = Regex.Replace(connectionString, ConnectionStringPattern, ConnectionStringEvaluator, RegexOptions.None, Regex.InfiniteMatchTimeout);
                }
                catch (Exception exc)
                {
                   throw new ApplicationException("Exception during password obfuscation", exc);
                }
            }

            return connectionString;
        }

        /// <summary>
        /// Match evaluator for ConnectionStringPattern. It rebuilds the text as begin + "*" + end,
        /// so the password never reaches the decoder command in plain text.
        /// </summary>
        static string PasswordObfuscator(Match match)
        {
            GroupCollection groups = match.Groups;
            return groups["begin"].Value + "*" + groups["end"].Value;
        }

        #region IDecoder Members
        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="decoderControlJob">The decoder job description.</param>
        /// <returns>
        /// <c>True</c> if the decoder is connected otherwise, <c>false</c>.
        /// </returns>
        public bool UpdateDecoderAsynchronously(DecoderControlJob decoderControlJob)
        {
            if (!IsDecoderConnected())
            {
                return false;
            }

            ISequencerSession session = CreateServiceSession();

            // Calls are queued in a fixed order: audio info query, disconnect foreign sessions,
            // layout switch, audio disconnect, pane clearing, video connects, and audio connect
            // last. Each later step relies on state the earlier ones clean up.
            lock (syncSessionData)
            {
                // The current and maximum volume are queried only while the applied volume is
                // unknown, for example after construction or a connection loss. They are queued
                // first so GetDeviceVolume sees the maximum before any volume command answers.
                if (supportsAudio && !DecoderControlJob.IsVolumeValid(Volume))
                {
                    AddBlockingCallsGetAudioInfo(session);
                }

                DisconnectNotControllableSession(session, decoderControlJob);
                SetDecoderViewMode(session, decoderControlJob);

                DisconnectAudio(session, decoderControlJob);

                // clear the remaining monitors
                ClearMonitors(session, decoderControlJob);

                // connect the video sources
                ConnectVideoSources(session, decoderControlJob);

                // last, connect the audio source
                ConnectAudioSource(session, decoderControlJob);
            }

            // dont execute the job if there is no command to execute
            if (session.TotalCallAmount == 0)
            {
                return false;
            }

            // The handler is detached again in OnUpdateDecoderJobFinished. The job itself travels
            // as user data and is read back there.
            session.ExecutionFinished += OnUpdateDecoderJobFinished;
            session.Execute(decoderControlJob);

            return true;
        }

        /// <summary>
        /// Gets the actually applied volume of this device.
        /// </summary>
        public int Volume
        {
            get { return audioVolume; }
            private set { audioVolume = value; }
        }

        /// <summary>
        /// Occurs when the connection state of the decoder changed.
        /// </summary>
        public event EventHandler<DecoderConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Occurs when decoder finished updating.
        /// </summary>
        public event EventHandler<DecoderUpdateFinishedEventArgs> DecoderUpdateFinished;

        /// <summary>
        /// Maximum allowed volume of the device. Keep in mind that some device volumes like 255 of VIDEOJET decoder (localAudioSource) are manually limited by VMS to 100. Thus -1 instead of 0.
        /// </summary>
        public int MaxDeviceVolume
        {
            get { return maxDeviceAudioVolume; }
            private set { maxDeviceAudioVolume = value; }
        }

        /// <summary>
        /// Gets or sets the number of Video SDK decoder monitors.
        /// </summary>
        public int Layout { get; private set; }
        #endregion

        #region Additional public members
        public uint AudioSessionId
        {
            get { return audioSessionId; }
            set { audioSessionId = value; }
        }

        public bool UseAnyStream { get; set; }

        /// <summary>
        /// Gets the connected camera for the quad index.
        /// </summary>
        /// <param name="quadPos">The quad pos.</param>
        /// <returns>Camera id which is visible at the quad pos or an empty guid if no camera is shown.</returns>
        public DecoderVideoSource GetConnectedVideoSource(int quadPos)
        {
            // Returns null for a pane with no successful connect, or one cleared by a disconnect
            // response or a connection loss.
            lock (syncSessionData)
            {
                DecoderVideoSource retVal;

                if (quadPos2DisplayedCamera.TryGetValue(quadPos, out retVal))
                {
                    return retVal;
                }
            }

            return null;
        }
        #endregion

        #region Private Members
        #region UpdateDecoder helper
        private void ConnectAudioSource(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            if (decoderControlJob.AudioSource == null || !supportsAudio)
            {
                return;
            }

            // connect to audio source is necessary, iff the decoder control job contains another audio source than that what is currently playing
            if (!AudiosAreEqual(decoderControlJob.AudioSource, connectedAudio))
            {
                AddBlockingCallConnectAudio(session, decoderControlJob.AudioSource);
            }

            // The volume is sent only when it is valid and differs from the last applied value.
            // The device value is computed now from the maximum known at queue time.
            if (DecoderControlJob.IsVolumeValid(decoderControlJob.Volume) && Volume != decoderControlJob.Volume)
            {
                uint deviceVolume = GetDeviceVolume(decoderControlJob.Volume);

                ISequencerCall rcpCall = callSequencerManager.RcpCallFactory.CreateSetConfAudioOutputLevel(Audioline1, deviceVolume);
                // The device volume is stored in the call so the response handler can convert the
                // value that was actually applied back to the 0..100 scale.
                rcpCall.CallParameters.UserData = deviceVolume; // save device volume in call's user data to be able to restore the actual volume in "OnResponseSetAudioVolume" callback function.
                rcpCall.ResponseReceived += OnResponseSetAudioVolume;
                session.Add(SetIgnoreCallErrors(rcpCall));

                // For DiBos and FlexiDome the volume only needs to be adjusted for line 1.
                // line 2 is set for all VCS devices because then the decoders also work with
                // DiBos and FlexiDome IP (volume is set to zero).
                //
                rcpCall = callSequencerManager.RcpCallFactory.CreateSetConfAudioOutputLevel(Audioline2, deviceVolume);
                session.Add(SetIgnoreCallErrors(rcpCall));

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'set decoder volume' to '{3}' ({4})  created", ipAddress, decoderChannelNumber, decoderDisplayName, deviceVolume, decoderControlJob.Volume);
                }
            }
        }

        private void ConnectVideoSources(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            for (int iindex = 0; iindex < decoderControlJob.PanesCount; iindex++)
            {
                // Only panes with a source get a connect and OSD call. Empty panes are handled by
                // ClearMonitors.
                var source = decoderControlJob.GetVideoSource(iindex);
                if (source != null)
                {
                    AddBlockingCallConnectVideo(session, source);
                    AddCallSetOsdText(session, source.OsdText, (byte)iindex);
                }
            }
        }

        private void ClearMonitors(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            // Avoid to send the commands for clear views on layout transition if the layout was not applied yet.
            if (Layout != decoderControlJob.Layout)
            {
                return;
            }

            // disconnect all panes which are not getting a new video source
            for (byte quadPos = 0; quadPos < decoderControlJob.PanesCount; quadPos++)
            {
                CheckAndDisconnectVideo(decoderControlJob, session, quadPos);
            }
        }

        private void DisconnectAudio(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | DisconnectAudio | current session = {3} | Current Audio = {4} | AudioJob = {5}",
                    ipAddress, decoderChannelNumber, decoderDisplayName, audioSessionId,
                    connectedAudio == null ? "<null>" : string.Format("Audio {0} at quad {1}", VcsHelper.GetIpAddress(connectedAudio.ConnectionUri), connectedAudio.QuadPos),
                    decoderControlJob.AudioSource == null ? "<null>" : string.Format("Audio {0} at quad {1}", VcsHelper.GetIpAddress(decoderControlJob.AudioSource.ConnectionUri), decoderControlJob.AudioSource.QuadPos));
            }

            // No disconnect when the job keeps the same audio, including when both are null. A
            // session id of 0 also sends nothing.
            if (AudiosAreEqual(decoderControlJob.AudioSource, connectedAudio))
            {
                return;
            }

            // disconnect audio if needed
            AddCallDisconnectAudio(session, audioSessionId);
        }

        private void SetDecoderViewMode(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            // This reads quadPos2VideoSessionId under syncSessionData, taken by the caller. Every
            // nonzero video session is disconnected before the layout call, because the layout
            // switch must not run with old streams.
            if (Layout != decoderControlJob.Layout)
            {
                // disconnect video sources if View transition is needed
                foreach (var videoSessionId in quadPos2VideoSessionId.Values)
                {
                    if (videoSessionId != 0)
                    {
                        AddBlockingCallDisconnectVideo(session, videoSessionId);
                    }
                }

                // then switch view
                AddCallSetDecoderLayout(session, decoderControlJob);
            }
        }

        private bool IsDecoderConnected()
        {
            // An Unknown state queries the device state and publishes it, but still returns true,
            // so the job is attempted.
            if (connectionState == DecoderConnectionState.Error || connectionState == DecoderConnectionState.NotAuthorized)
            {
                return false;
            }
            else if (connectionState == DecoderConnectionState.Unknown)
            {
                lock (syncConnectionState)
                {
                    ConnectionState deviceState = vcsRcpDevice.ConnectionState;
                    OnDecoderConnectionStateChanged(deviceState);
                }
            }
            return true;
        }

        private void AddCallSetDecoderLayout(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            // The job layout is passed twice; the factory stores one as user data, which
            // OnResponseSetDecoderLayout casts to int.
            ISequencerCall call = callSequencerManager.RcpCallFactory.CreateSetConfDecoderLayout(decoderChannelNumber, decoderControlJob.Layout, decoderControlJob.Layout);

            call.ResponseReceived += OnResponseSetDecoderLayout;
            // The layout call is blocking with one try and ignored errors. Layout itself changes
            // only when the response reports success.
            session.Add(SetIgnoreCallErrors(call, 1), true);   // without this call, the config will not be sent to the decoder.

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'set decoder layout' to '{3}' created", ipAddress, decoderChannelNumber, decoderDisplayName, decoderControlJob.Layout);
            }
        }

        /// <summary>
        /// Add command to session for get the supported decoder maximum and current audio volume.
        /// </summary>
        private void AddBlockingCallsGetAudioInfo(ISequencerSession session)
        {
            // Maximum first, then the current level, so MapAudioVolume in the level callback can
            // scale with a known maximum.
            ISequencerCall call = callSequencerManager.RcpCallFactory.CreateGetConfAudioOutputMax(Audioline1, OnResponseGetMaxVolumeInfo, null);
            session.Add(SetIgnoreCallErrors(call, 1), true);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'get decoder max audio volume' created, audio line = {3}", ipAddress, decoderChannelNumber, decoderDisplayName, Audioline1);
            }

            call = callSequencerManager.RcpCallFactory.CreateGetConfAudioOutputLevel(Audioline1, OnResponseGetVolumeInfo, null);
            session.Add(SetIgnoreCallErrors(call, 1), true);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'get decoder current audio volume' created, audio line = {3}", ipAddress, decoderChannelNumber, decoderDisplayName, Audioline1);
            }
        }

        private void CheckAndDisconnectVideo(DecoderControlJob decoderControlJob, ISequencerSession session, byte quadPos)
        {
            // Only disconnects when the job leaves this pane empty. A tracked id of 0 is skipped.
            DecoderVideoSource source = decoderControlJob.GetVideoSource(quadPos);
            if (source == null)
            {
                lock (syncSessionData)
                {
                    if (quadPos2VideoSessionId.ContainsKey(quadPos))
                    {
                        uint sessionId = quadPos2VideoSessionId[quadPos];
                        if (sessionId != 0)

                        {
                            AddBlockingCallDisconnectVideo(session, sessionId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the osd text configuration command for the device to the session.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="osdText">The osd text.</param>
        /// <param name="quadPos">The quad position of the adjusted Display.</param>
        private void AddCallSetOsdText(ISequencerSession session, string osdText, byte quadPos)
        {
            if (osdText == null)
            {
                // A null text becomes empty, which clears the OSD line.
                osdText = string.Empty; // clear current osd.
            }

            ushort osdLine = GetOsdLine(quadPos, decoderChannelNumber);

            lock (syncSessionData)
            {
                // The cache avoids resending unchanged text. It is updated before the call is
                // sent, so a failed send is not retried until the cache entry is cleared.
                if (line2OsdText.TryGetValue(osdLine, out string currentOsdText))
                {
                    if (currentOsdText == osdText)
                    {
                        // osd text did not change. Nothing to do.
                        return;
                    }
                }

                line2OsdText[osdLine] = osdText;
            }

            // Text longer than 25 characters is cut to the first 25. The full text is still cached
            // and compared.
            ISequencerCall call = callSequencerManager.RcpCallFactory.CreateSetConfOsdAccess(osdLine,
                                                osdText.Length > MaxOsdTextLength ? osdText.Substring(0, MaxOsdTextLength) : osdText,
                                                0x00, (byte)osdYPosition);

            session.Add(SetIgnoreCallErrors(call, 1));

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'set decoder osd' created | line = {3} | text = {4} | ypos = {5}", ipAddress, decoderChannelNumber, decoderDisplayName,
                                    osdLine, osdText, osdYPosition);
            }
        }

        private void AddBlockingCallConnectVideo(ISequencerSession session, DecoderVideoSource source)
        {
            // check if the source is still the same as already connected - e.g. in case of toggling between live and playback
            if (quadPos2DisplayedCamera.TryGetValue(source.QuadPos, out var currentSource))
            {
                if (currentSource.ConnectionUri == source.ConnectionUri
                    && currentSource.InputNumber == source.InputNumber
                    && currentSource.Layout == source.Layout
                    && currentSource.QuadPos == source.QuadPos
                    && currentSource.VideoOperationMode == source.VideoOperationMode
                    && object.Equals(currentSource.DewarperState, source.DewarperState))
                {
                    // skip connection because the config was not changed
                    return;
                }
            }

            IPAddress ipAdd = VcsHelper.GetIpAddress(source.ConnectionUri);
            int portNumber = VcsHelper.GetPort(source.ConnectionUri);

            ISequencerCall rcpCall;
            if(useConnectUrlCommand)
            {
                var urlWithArgs = AssembleUrl(source, decoderChannelNumber);
                rcpCall = callSequencerManager.RcpCallFactory.CreateSetConnectUrl(urlWithArgs, source);
            }
            else
            {
                portNumber = AdjustPortForVsgCamera(portNumber, source);
                // The decoder tile is 1-based, so quadPos 0 is sent as 1. The channel and stream
                // number are truncated to a byte.
                rcpCall = callSequencerManager.RcpCallFactory.CreateSetConnectTo((byte)(source.QuadPos + 1), ipAdd, portNumber, source.InputNumber,
                    (byte)decoderChannelNumber, (byte)source.StreamNumber, source.VideoOperationMode, true, source, UseAnyStream && supportAnyStream);
            }
            rcpCall.ResponseReceived += OnResponseConnectVideoSource;
            // Video connects are added as blocking calls without IgnoreError. A failure here can
            // fail the whole session result.
            session.Add(rcpCall, true);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'connect video source' created | encoder ip = {3}, camera input = {4}, stream = {5}, Video mode = {6} | quad pos = {7} | decoderChannelNumber = {8} | port = {9}",
                    ipAddress,
                    decoderChannelNumber,
                    decoderDisplayName, ipAdd, source.InputNumber, source.StreamNumber, source.VideoOperationMode, source.QuadPos, decoderChannelNumber, portNumber);
            }
        }

        private string AssembleUrl(DecoderVideoSource source, ushort decoderChannelNumber)
        {

            // Builds the connect_url argument string. The tile number is 1-based, so quadPos 0
            // becomes tile=1.
            var urlWithArgs = ObfuscatePassword(source.ConnectionUri)
                                + $" screen={decoderChannelNumber} tile={source.QuadPos + 1} line={source.InputNumber} coder={source.StreamNumber}";
            var panCommand = source.DewarperState;
            if (panCommand != null)
            {
                if (panCommand.IsDewarpingEnabled)
                {
                    // Invariant formatting keeps '.' as the decimal separator for pan, tilt and
                    // scale whatever the server culture is.
                    urlWithArgs += FormattableString.Invariant($" pan={panCommand.Pan} tilt={panCommand.Tilt} scale={panCommand.Scale}");
                }
            }

            return urlWithArgs;
        }

        private int AdjustPortForVsgCamera(int port, DecoderVideoSource source)
        {
            // Applies only to VSG cameras whose URI scheme is https. The adjustment is only
            // reached on the plain connect path, never with connect_url.
            if (source.IsVsgCamera && string.Equals("https", VcsHelper.GetProtocol(source.ConnectionUri), StringComparison.OrdinalIgnoreCase))
            {
                // Workaround: Decoder for VSG camera must use port of data receiver service otherwise encryption is not started
                const int vsgFirstInstancePort = 8443; // VSG instance 1 port
                const int adjustment = 313;

                if (vsgFirstInstancePort <= port && port <= vsgFirstInstancePort + VsgInstanceCount)
                {
                    Logger.Warn($"Port for Vsg camera is downgraded from https({port}) to rcpp while connecting {VcsHelper.GetIpAddress(source.ConnectionUri)} VSG camera to {ipAddress} decoder");
                    port += adjustment;
                }
            }

            return port;

        }

        /// <summary>
        /// Sends a command to the decoder, which sets the password of the specified user for the video access.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="source">The source.</param>
        private void AddBlockingSetRemotePassword(ISequencerSession session, DecoderSourceBase source)
        {
            // The remote password is set for user level 10.
            ISequencerCall rcpCall = callSequencerManager.RcpCallFactory.CreateSetRemotePassword(10, source.UserRolePassword, source);
            rcpCall.ResponseReceived += OnResponseSetRemotePassword;
            session.Add(rcpCall, true);
        }

        private void AddBlockingCallDisconnectVideo(ISequencerSession session, uint sessionId)
        {
            if (sessionId != 0)
            {
                ISequencerCall rcpCall = callSequencerManager.RcpCallFactory.CreateSetDisconnect(sessionId, null);
                session.Add(SetIgnoreCallErrors(rcpCall), true);

                rcpCall.ResponseReceived += OnResponseDisconnectVideoSource;

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'disconnect VIDEO' created | session id = {3}", ipAddress, decoderChannelNumber, decoderDisplayName, sessionId.ToString("x"));
                }
            }
        }

        private void AddBlockingCallDisconnectNotControlledSession(ISequencerSession session, uint sessionId)
        {
            if (sessionId != 0)
            {
                ISequencerCall rcpCall = callSequencerManager.RcpCallFactory.CreateSetDisconnect(sessionId, null);
                session.Add(SetIgnoreCallErrors(rcpCall), true);

                rcpCall.ResponseReceived += OnResponseDisconnectNotControlledSession;

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'disconnect not controlled SESSION' created | session id = {3}", ipAddress, decoderChannelNumber, decoderDisplayName, sessionId.ToString("x"));
                }
            }
        }

        private void AddBlockingCallConnectAudio(ISequencerSession session, DecoderAudioSource audioSource)
        {
            IPAddress ipAdd = VcsHelper.GetIpAddress(audioSource.ConnectionUri);
            int portNumber = VcsHelper.GetPort(audioSource.ConnectionUri);
           
            ISequencerCall rcpCall;
            if (useConnectUrlCommand)
            {
                var urlWithArgs = audioSource.ConnectionUri + $" screen={decoderChannelNumber} line={audioSource.InputNumber} audio=1";
                rcpCall = callSequencerManager.RcpCallFactory.CreateSetConnectUrl(urlWithArgs, audioSource);
            }
            else
            {
                // On the plain connect path audio uses its quad position as given, while video
                // adds 1. Stream and channel are 0 and the mode is audio.
                rcpCall = callSequencerManager.RcpCallFactory.CreateSetConnectTo(audioSource.QuadPos, ipAdd, portNumber, audioSource.InputNumber,
                0, 0, VcsVideoOperationMode.VideoModeAudio, false, audioSource, UseAnyStream && supportAnyStream);
            }

            rcpCall.ResponseReceived += OnResponseConnectAudioSource;
            session.Add(SetIgnoreCallErrors(rcpCall), true);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'connect audio source' created | encoder ip = {3}, audio input = {4} | quad pos = {5} | port = {6}",
                    ipAddress, decoderChannelNumber, decoderDisplayName, ipAdd, audioSource.InputNumber, audioSource.QuadPos, portNumber);
            }
        }

        private void AddCallDisconnectAudio(ISequencerSession session, uint sessionId)
        {
            if (sessionId != 0)
            {
                ISequencerCall rcpCall = callSequencerManager.RcpCallFactory.CreateSetDisconnect(sessionId, null);
                session.Add(SetIgnoreCallErrors(rcpCall), true);

                rcpCall.ResponseReceived += OnResponseDisconnectAudioSource;

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | request 'disconnect AUDIO' created | session id = {3}", ipAddress, decoderChannelNumber, decoderDisplayName, sessionId.ToString("x"));
                }
            }
        }
        #endregion

        /// <summary>
        /// Fire-and-forget. The result arrives in OnActiveConnectionsListReceived.
        /// </summary>
        private void GetNotControllableActiveConnectionsAsynchronously()
        {
            ISequencerSession session = CreateServiceSession();
            session.Add(callSequencerManager.RcpCallFactory.CreateGetConfActiveConnectionList(OnActiveConnectionsListReceived, null));
            session.Execute(null);
        }

        /// <summary>
        /// Disconnects sessions opened outside this proxy, but only on panes the job leaves empty
        /// or beyond its pane count. Panes that get a new source are left to the connect, which
        /// drops the record on success.
        /// </summary>
        private void DisconnectNotControllableSession(ISequencerSession session, DecoderControlJob decoderControlJob)
        {
            // in general VMS supports just 1 decoder instance per device but rarely several instances can be deployed to help a customer who has
            // a purpose of aggregating several system managers to one decoder at a time
            // but customer SHOULD NEVER USE local hardware buttons/SW button (SmeqMonitor) with such VMS configuration
            // thus implementation doesn't claim to support it
            // implementation tries to not do something to trouble other VMS instances if customer used both, VMS and hardware buttons/SW button simultaneously

            if (quadPos2NotControllableSessionIds.Count == 0)
            {
                // nothing to do
                return;
            }

            lock (syncSessionData)
            {
                foreach (KeyValuePair<int, List<uint>> p in quadPos2NotControllableSessionIds)
                {
                    // panes beyond the panes count of the job are treated as empty
                    int quadPos = p.Key;
                    DecoderVideoSource source = quadPos < decoderControlJob.PanesCount ? decoderControlJob.GetVideoSource(quadPos) : null;

                    if (source == null)
                    {
                        //pane in quadPos is empty thus we are responsible to disconnect the session on it
                        foreach (uint sessionId in quadPos2NotControllableSessionIds[quadPos])
                        {
                            if (sessionId != 0)
                            {
                                AddBlockingCallDisconnectNotControlledSession(session, sessionId);
                            }
                        }
                    }
                }
            }

            //We should never remove the record 'quadPos2NotControllableSessionIds' about SESSIONS because we should be able to disconnect them in another VMS instance!
            //When session gets terminated we will be informed via event and will remove it from 'quadPos2NotControllableSessionIds'
        }
        #region Events

        #region UpdateDecoder
        private void OnUpdateDecoderJobFinished(object sender, SessionExecutionResultArg e)
        {
            ISequencerSession session = (ISequencerSession)sender;
            session.ExecutionFinished -= OnUpdateDecoderJobFinished;

            // User data is the job passed to Execute. It is cast without a check.
            var controlJob = (DecoderControlJob)e.UserData;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | updating decoder finished with result {3} | failed calls = {4} | succeeded calls = {5}",
                    ipAddress, decoderChannelNumber, decoderDisplayName, e.ExecutionResult, e.FailedCalls.Count(), e.SucceededCalls.Count());
            }

            // Reports success only if the session succeeded and every pane with a source in the
            // job has a nonzero video session id recorded.
            FireDecoderUpdateFinishedEvent(e.ExecutionResult == SessionResult.SessionSucceeded && AreAllVideoSessionsConnected(controlJob));
        }

        private bool AreAllVideoSessionsConnected(DecoderControlJob decoderControlJob)
        {
            lock (syncSessionData)
            {
                for (byte quadPos = 0; quadPos < decoderControlJob.PanesCount; quadPos++)
                {
                    DecoderVideoSource source = decoderControlJob.GetVideoSource(quadPos);
                    if (source != null)
                    {
                        // A missing key and a zero id both count as not connected.
                        if (!quadPos2VideoSessionId.ContainsKey(quadPos))
                        {
                            return false;
                        }

                        if (quadPos2VideoSessionId[quadPos] == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void FireDecoderUpdateFinishedEvent(bool updateSuccessful)
        {
            if (DecoderUpdateFinished != null)
            {
                DecoderUpdateFinished(this, new DecoderUpdateFinishedEventArgs(updateSuccessful));
            }
        }
        #endregion

        #region Audio Response
        /// <summary>
        /// Response for command to  set VCS decoder audio volume received. 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResponseReceivedArg"/> instance containing the event data.</param>
        private void OnResponseSetAudioVolume(object sender, ResponseReceivedArg e)
        {
            // The volume stored as user data is read back whatever the status; Volume changes only
            // on success.
            var deviceVolume = Convert.ToUInt32(e.UserData);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'set decoder volume' succeeded, device volume set to '{3}' ", ipAddress, decoderChannelNumber, decoderDisplayName, deviceVolume);
            }

            // remove handler, not needed anymore.
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseSetAudioVolume;

            if (e.Header.Status == RcpStatusCodes.Success)
            {
                Volume = MapAudioVolume(deviceVolume);
            }
        }

        /// <summary>
        /// Response received for the command to get VCS decoder audio volume.
        /// This command is just used to get the last actually applied audio volume.
        /// </summary>
        /// <param name="response">A intput stream assignable object, will be used to determine the response type</param>
        /// <param name="userData">The user data</param>
        /// <param name="Header">The header</param>
        /// <param name="Status">The status, identifying the result</param>
        /// <param name="receivedException">The exception if an exception happened and was hap mapped.</param>
        private void OnResponseGetVolumeInfo(IRcpInputStreamAssignable response, object userData, IRcpHeader header, RcpStatusCodes status, Exception receivedException)
        {
            if (status == RcpStatusCodes.Success && receivedException == null)
            {
                // The response is cast without a type check; a different type would throw here.
                var volumeResponse = (VcsDecoderAudioVolume)response;
                Volume = MapAudioVolume(volumeResponse.Volume);

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'get decoder audio volume' received, device volume={3} ({4})", ipAddress, decoderChannelNumber, decoderDisplayName, volumeResponse.Volume, Volume);
                }
            }
            else
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'get decoder audio volume' failed with error {3}", ipAddress, decoderChannelNumber, decoderDisplayName, status);
                }
            }
        }

        /// <summary>
        /// Response received for the command to get VCS decoder max audio volume.
        /// </summary>
        /// <param name="response">A intput stream assignable object, will be used to determine the response type</param>
        /// <param name="userData">The user data</param>
        /// <param name="Header">The header</param>
        /// <param name="Status">The status, identifying the result</param>
        /// <param name="receivedException">The exception if an exception happened and was mapped.</param>
        private void OnResponseGetMaxVolumeInfo(IRcpInputStreamAssignable response, object userData, IRcpHeader header, RcpStatusCodes status, Exception receivedException)
        {
            if (status == RcpStatusCodes.Success && receivedException == null)
            {
                var maxVolumeResponse = (VcsDecoderAudioVolume)response;
                // Stores the raw maximum. A zero keeps MapAudioVolume and GetDeviceVolume in
                // unscaled mode.
                MaxDeviceVolume = (int)maxVolumeResponse.Volume;

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'get decoder max audio volume' received, max. device volume={3}", ipAddress, decoderChannelNumber, decoderDisplayName, MaxDeviceVolume);
                }
            }
            else
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'get decoder max audio volume' failed with error {3}", ipAddress, decoderChannelNumber, decoderDisplayName, status);
                }
            }
        }

        /// <summary>
        /// Response for DisconnectLocalAudio calls.
        /// Needed for the cleanup when another audio source is connected
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseDisconnectAudioSource(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseDisconnectAudioSource;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'disconnect audio source' received, status={3}", ipAddress, decoderChannelNumber, decoderDisplayName, e.Header.Status);
            }

            // Audio state is cleared whatever the response status, so the next job sees no
            // connected audio.
            lock (syncSessionData)
            {
                connectedAudio = null;
                audioSessionId = 0;
            }
        }

        /// <summary>
        /// Response for DisconnectNonControlledSession calls.
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseDisconnectNotControlledSession(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseDisconnectNotControlledSession;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'disconnect not controlled session' received, status={3}", ipAddress, decoderChannelNumber, decoderDisplayName, e.Header.Status);
            }

            // The header session id selects which external session to drop from its pane list.
            RemoveNotControllableSessionFromList(e.Header.SessionId);
        }

        /// <summary>
        /// Response for ConnectAudio calls.
        /// Needed to see if the ConnectAudio command was successfully processed
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseConnectAudioSource(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseConnectAudioSource;
            var source = e.UserData as DecoderAudioSource;

            if (e.Header.Status == RcpStatusCodes.Success)
            {
                lock (syncSessionData)
                {
                    // Audio counts as connected only after a successful response. On failure the
                    // previous audio id and source are kept.
                    audioSessionId = e.Header.SessionId;
                    connectedAudio = source;
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'connect audio source' succeeded | session id {3} <--> audio ip '{4}'",
                        ipAddress, decoderChannelNumber, decoderDisplayName,
                        e.Header.SessionId.ToString("x"),
                        VcsHelper.GetIpAddress(source.ConnectionUri));
                }
            }
            else if (source != null)
            {
                Logger.WarnFormat("Decoder | '{0}'.{1} | '{2}' | The request to connect audio source with ip '{3}' failed with error {4}", ipAddress, decoderChannelNumber, decoderDisplayName,
                    VcsHelper.GetIpAddress(source.ConnectionUri), e.Header.Status);
            }
        }

        /// <summary>
        /// Response for SetRemotePassword calls.
        /// Debug only for now
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseSetRemotePassword(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseSetRemotePassword;
            var source = e.UserData as DecoderSourceBase;

            if (e.Header.Status == RcpStatusCodes.Success)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'set remote password' succeeded | encoder ip '{3}/{4}'",
                        ipAddress, decoderChannelNumber, decoderDisplayName,
                        VcsHelper.GetIpAddress(source.ConnectionUri), source.InputNumber);
                }
            }
            else if (source != null)
            {
                Logger.WarnFormat("Decoder | '{0}'.{1} | '{2}' | The request to 'set remote password' with ip '{3}' (camera input {4}) failed with error {5}", ipAddress, decoderChannelNumber, decoderDisplayName,
                    VcsHelper.GetIpAddress(source.ConnectionUri), source.InputNumber, e.Header.Status);
            }
        }
        #endregion

        #region Video Response
        /// <summary>
        /// Response for ConnectVideoSource calls.
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseConnectVideoSource(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseConnectVideoSource;
            var source = e.UserData as DecoderVideoSource;

            if (e.Header.Status == RcpStatusCodes.Success)
            {
                // A success with session id 0 leaves the pane untracked, so
                // AreAllVideoSessionsConnected reports failure for it.
                if (e.Header.SessionId != 0)
                {
                    lock (syncSessionData)
                    {
                        // A successful connect replaces any external sessions recorded for the
                        // pane, so they are no longer disconnected by this proxy.
                        quadPos2VideoSessionId[source.QuadPos] = e.Header.SessionId;
                        quadPos2DisplayedCamera[source.QuadPos] = source;
                        quadPos2NotControllableSessionIds.Remove(source.QuadPos);
                    }

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'connect video source' succeeded | session id {3} <--> encoder ip '{4}/{5}'",
                            ipAddress, decoderChannelNumber, decoderDisplayName,
                            e.Header.SessionId.ToString("x"),
                            VcsHelper.GetIpAddress(source.ConnectionUri), source.InputNumber);
                    }
                }
                else
                {
                    Logger.WarnFormat("Decoder | '{0}'.{1} | '{2}' | response 'connect video source' succeeded but no session to encoder ip '{3}/{4}' could be established.", ipAddress, decoderChannelNumber, decoderDisplayName,
                        VcsHelper.GetIpAddress(source.ConnectionUri), source.InputNumber);
                }
            }
            else if (source != null)
            {
                Logger.WarnFormat("Decoder | '{0}'.{1} | '{2}' | The request to connect video source with ip '{3}' (camera input {4}) failed with error {5}", ipAddress, decoderChannelNumber, decoderDisplayName,
                    VcsHelper.GetIpAddress(source.ConnectionUri), source.InputNumber, e.Header.Status);
            }
        }

        /// <summary>
        /// Response for DisconnectVideoSource calls.
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseDisconnectVideoSource(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseDisconnectVideoSource;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'disconnect video source' received, status={3}", ipAddress, decoderChannelNumber, decoderDisplayName, e.Header.Status);
            }

            // Clears the pane's session, camera and OSD cache regardless of status, so the next
            // connect and OSD write are not skipped.
            lock (syncSessionData)
            {
                uint sessionId = e.Header.SessionId;

                int quadPos;
                if (FindQuadViewPosition(sessionId, out quadPos))
                {
                    // important clean up so that next connect command is working as exspected
                    quadPos2VideoSessionId.Remove(quadPos);
                    quadPos2DisplayedCamera.Remove(quadPos);

                    ushort osdLine = GetOsdLine(quadPos, decoderChannelNumber);
                    if (line2OsdText.ContainsKey(osdLine))
                    {
                        line2OsdText.Remove(osdLine);
                    }

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("\tremoved video session with id {0} from quadPos '{1}'", sessionId.ToString("x"), quadPos);
                    }
                }
                else
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("\tvideo session with id {0} not found!", sessionId.ToString("x"));
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by session id. The first pane holding that id wins; a missing id gives
        /// false with quadPos 0.
        /// </summary>
        private bool FindQuadViewPosition(uint videoSessionId, out int videoAtQuadPos)
        {
            videoAtQuadPos = 0;

            lock (syncSessionData)
            {
                foreach (var quadPos in quadPos2VideoSessionId.Keys)
                {
                    if (videoSessionId == quadPos2VideoSessionId[quadPos])
                    {
                        videoAtQuadPos = quadPos;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Session id 0 is ignored. Only one emptied pane is removed per call, and pane 0 is never
        /// removed through this path because 0 means none.
        /// </summary>
        private void RemoveNotControllableSessionFromList(uint videoSessionId)
        {
            int quadPosToDeleteForNotControllableSessions = 0;

            if (videoSessionId != 0)
            {
                lock (syncSessionData)
                {
                    foreach (int quadPos in quadPos2NotControllableSessionIds.Keys)
                    {
                        List<uint> currentList = quadPos2NotControllableSessionIds[quadPos];
                        if (currentList.Remove(videoSessionId))
                        {
                            if (currentList.Count == 0)
                            {
                                quadPosToDeleteForNotControllableSessions = quadPos;
                            }
                        }
                    }

                    if (quadPosToDeleteForNotControllableSessions != 0)
                    {
                        quadPos2NotControllableSessionIds.Remove(quadPosToDeleteForNotControllableSessions);

                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat($"\tremoved not controlled session with id {quadPosToDeleteForNotControllableSessions:x}");
                        }
                    }
                }
            }
        }
        #endregion

        #region Set Response
        /// <summary>
        /// Response for SetDecoderLayout calls.
        /// </summary>
        /// <param name="sender">The call</param>
        /// <param name="e">The callbackdata containing the header</param>
        private void OnResponseSetDecoderLayout(object sender, ResponseReceivedArg e)
        {
            ISequencerCall rcpCall = (ISequencerCall)sender;
            rcpCall.ResponseReceived -= OnResponseSetDecoderLayout;

            if (e.Header.Status == RcpStatusCodes.Success)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Decoder | '{0}'.{1} | '{2}' | response 'set decoder layout' succeeded, layout switch from '{3}' to '{4}'", ipAddress, decoderChannelNumber, decoderDisplayName, Layout, (int)e.UserData);
                }

                // Layout changes only on a successful response. Until then ClearMonitors and
                // SetDecoderViewMode keep treating the layout as pending.
                Layout = (int)e.UserData;
            }
            else
            {
                Logger.WarnFormat("Decoder | '{0}'.{1} | '{2}' | response 'set decoder layout' failed with error {3}", ipAddress, decoderChannelNumber, decoderDisplayName, e.Header.Status);
            }
        }
        #endregion

        #region BackgroundProcessing
        /// <summary>
        /// The result of the active connection list is received.
        /// </summary>
        /// <param name="response">receive response</param>
        /// <param name="callbackdata">The callback data.</param>
        /// <param name="header">The header.</param>
        /// <param name="status">The status.</param>
        /// <param name="receiveexception">The receive exception.</param>
        private void OnActiveConnectionsListReceived(IRcpInputStreamAssignable response, object callbackdata, IRcpHeader header, RcpStatusCodes status, Exception receiveexception)
        {
            // Replaces the external session map with the device's active list, grouped by local
            // coder. A failed query leaves the map as it was.
            if (status == RcpStatusCodes.Success)
            {
                if (response is VcsActiveConnectionList activeConnections)
                {
                    lock (syncSessionData)
                    {
                        quadPos2NotControllableSessionIds.Clear();
                        foreach (var entry in activeConnections.Connections)
                        {
                            if (!quadPos2NotControllableSessionIds.ContainsKey(entry.LocalCoder))
                            {
                                quadPos2NotControllableSessionIds.Add(entry.LocalCoder, new List<uint>());                                
                            }
                            quadPos2NotControllableSessionIds[entry.LocalCoder].Add(entry.SessionId);
                        }
                    }
                }
            }
        }
        #endregion

        #region Connection State changed
        /// <summary>
        /// Update of the connection state of the device
        /// </summary>
        /// <param name="state">State incl. newValue</param>
        private void OnDecoderConnectionStateChanged(ConnectionState state)
        {
            lock (syncConnectionState)
            {
                var newConnectionState = ConvertConnectionState(state);
                Logger.InfoFormat("Decoder | '{0}'.{1} | '{2}' | connection state changed from '{3}' to '{4}'", ipAddress, decoderChannelNumber, decoderDisplayName, connectionState, newConnectionState);

                // On any transition into a non-Ok state, cached OSD, cameras, audio and volume are
                // dropped, because after a reboot the device state can differ. Session id maps are
                // kept.
                if (newConnectionState != DecoderConnectionState.Ok)
                {
                    if (connectionState != newConnectionState)
                    {
                        // Reset all data that is not or might not be valid anymore because of reboot
                        lock (syncSessionData)
                        {
                            line2OsdText.Clear();
                            quadPos2DisplayedCamera.Clear();
                            connectedAudio = null;
                            Volume = -1;
                        }
                    }
                }

                // The event fires on every notification, even when the state did not change.
                connectionState = newConnectionState;

                FireStateChangedEvent(newConnectionState);
            }
        }

        private void FireStateChangedEvent(DecoderConnectionState state)
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(this, new DecoderConnectionStateChangedEventArgs(decoderId, state));
            }
        }

        /// <summary>
        /// Converts the connection state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>connection state <see cref="DecoderConnectionState"/></returns>
        private static DecoderConnectionState ConvertConnectionState(ConnectionState state)
        {
            // Only Ok, NotAuthorized and GeneralError are mapped; every other device state becomes
            // Unknown, which IsDecoderConnected still treats as usable.
            switch (state)
            {
                case ConnectionState.Ok:
                    return DecoderConnectionState.Ok;
                case ConnectionState.NotAuthorized:
                    return DecoderConnectionState.NotAuthorized;
                case ConnectionState.GeneralError:
                    return DecoderConnectionState.Error;
                default:
                    return DecoderConnectionState.Unknown;
            }
        }
        #endregion
        #endregion
        #endregion
        /// <summary>
        /// The logger is static and shared by every proxy instance, so each message carries the
        /// decoder IP, channel and display name to tell instances apart.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsDecoderProxy));
        /// <summary>
        /// The begin and end groups are kept and only the password group between them is replaced
        /// by a single '*'. The anchors ^ and $ make the whole connection string one match.
        /// </summary>
        private const string ConnectionStringPattern = "^(?<begin>.*://.*:)(?<password>.+)(?<end>@.*)$";
        #region Helper Methods
        private ISequencerSession CreateServiceSession()
        {
            return callSequencerManager.CreateSession(protocol, ipAddress, userName, password);
        }

        private const ushort Audioline1 = 1;
        private const ushort Audioline2 = 2;
        private const int MaxOsdTextLength = 25;
        private const int VsgInstanceCount = 7;

        #region Video Sdk Decoder
        private const int DteVjtxdxf = 108;
        private const int DteVipxd = 3;
        private const int DteVideoJetDecoder8000 = 144;

        /// <summary>
        /// Gets the OSD line offset.
        /// </summary>
        /// <param name="quadPos">The quad position of the adjusted Display.</param>
        /// <param name="decoderChannelNumber">The channel number.</param>
        /// <returns>
        /// OSD line offset depending on channel number
        /// </returns>
        private static ushort GetOsdLine(int quadPos, ushort decoderChannelNumber)
        {
            ushort osdLineOffset = (ushort)(quadPos + 1);

            // OSD line offset depending on channel number
            if (decoderChannelNumber > 1)
            {
                // Channel numbers above 4 match no case and keep quadPos+1, the same lines as
                // channel 1.
                switch (decoderChannelNumber)
                {
                    case 2: // channel 2 -> OSD line offset 5
                        osdLineOffset = 5;
                        break;
                    case 3: // channel 3 -> OSD line offset line offset depending on quadPos
                        osdLineOffset = (ushort)(6 + quadPos);
                        break;
                    case 4: // channel 4 -> OSD line offset 10
                        osdLineOffset = 10;
                        break;
                }
            }

            return osdLineOffset;
        }

        /// <summary>
        /// Two audio sources are equal when both are null, or when URI, input number and quad
        /// position all match. Any other field is ignored.
        /// </summary>
        private static bool AudiosAreEqual(DecoderAudioSource audioSource1, DecoderAudioSource audioSource2)
        {
            if (ReferenceEquals(audioSource1, audioSource2))
            {
                return true;
            }

            if (audioSource1 == null && audioSource2 == null)
            {
                return true;
            }

            if (audioSource1 == null || audioSource2 == null)
            {
                return false;
            }

            return audioSource1.ConnectionUri == audioSource2.ConnectionUri && audioSource1.InputNumber == audioSource2.InputNumber && audioSource1.QuadPos == audioSource2.QuadPos;
        }

        /// <summary>
        /// Only unsubscribes from device connection events. Calling it twice is a no-op.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            vcsRcpDevice.ConnectionChangedEvent -= OnDecoderConnectionStateChanged;
            isDisposed = true;
        }
        #endregion

        /// <summary>
        /// Converts a raw device volume to the 0..100 scale used by jobs. For example, max 255 and
        /// device 128 gives round(12800/255) = 50. The result is clamped to 100.
        /// </summary>
        private int MapAudioVolume(uint deviceVolume)
        {
            if (MaxDeviceVolume <= 0)
            {
                // When the maximum is unknown (-1) or 0, the raw device value is returned
                // unscaled. This avoids a division by zero.
                return (int)deviceVolume; // should never happen since we first query maximum volume and then other stuff. Thus this code is the last arrangement to address possible problems.
            }
            else
            {
                return Math.Min(100, (int)Math.Round(100d * deviceVolume / MaxDeviceVolume));
            }
        }

        /// <summary>
        /// Inverse of MapAudioVolume. With max 255, level 50 gives 50*255/100 = 127.5, which
        /// Math.Round rounds to even, so 128. The result never exceeds the maximum.
        /// </summary>
        private uint GetDeviceVolume(int level)
        {
            if (MaxDeviceVolume <= 0)
            {
                // Without a known maximum the level is sent as-is. A negative level would wrap
                // around in the uint cast, so callers check IsVolumeValid first.
                return (uint)level; // should never happen since we first query maximum volume and then other stuff. Thus this code is the last arrangement to address possible problems.
            }
            else
            {
                if (level >= 100)
                {
                    return (uint)MaxDeviceVolume; // avoid imprecision errors for the ultimate value
                }
                else
                {
                    return (uint)Math.Min(MaxDeviceVolume, (uint)Math.Round(level * MaxDeviceVolume / 100d));
                }
            }
        }

        /// <summary>
        /// Sets both the retry count and IgnoreError, so a failing call does not stop the rest of
        /// the session.
        /// </summary>
        private static ISequencerCall SetIgnoreCallErrors(ISequencerCall sequencerCall, int maxRetries)
        {
            sequencerCall.CallParameters.MaxTries = maxRetries;
            sequencerCall.CallParameters.IgnoreError = true;
            return sequencerCall;
        }

        /// <summary>
        /// Keeps the call's existing MaxTries and only switches on IgnoreError.
        /// </summary>
        private static ISequencerCall SetIgnoreCallErrors(ISequencerCall sequencerCall)
        {
            return SetIgnoreCallErrors(sequencerCall, sequencerCall.CallParameters.MaxTries);
        }
        #endregion
    }
}
