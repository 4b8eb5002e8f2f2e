/*
 * Manages one client connection to the DVR web service over WCF, from name resolution through
 * login to teardown. Connect starts an asynchronous chain in which each completion callback starts
 * the next step: DNS lookup of the endpoint host, channel creation and asynchronous open, then the
 * Initialize login. Each step runs inside InvokeAndCatchExceptions, so an exception ends the chain
 * by closing the channel on rejected credentials or aborting it otherwise. The live channel sits
 * in _asyncDvr2, and both Abort and Close take it out with Interlocked.Exchange, so a channel
 * taken by one is no longer seen by the other. State changes reach callers through the
 * ConnectionStateChanged event and a virtual hook that subclasses can override.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;
using Ixdalin.Vms.Core;
using UserCredentials = Ixdalin.VideoSDKs.DVR.DVRService.DataContracts.UserCredentials;
using System.Security;
using System.ServiceModel.Security;
using log4net;
using System.Threading;

namespace Ixdalin.Vms.Dvs.Dibos.WebServices
{
    public class DibosWsConnector
    {
        #region Fields

        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosWsConnector));

        /// <summary>
        /// Created anew on every completed host lookup and closed once the channel closes
        /// gracefully.
        /// </summary>
        private ChannelFactory<IAsyncDVR2> _channelFactory;
        /// <summary>
        /// Null whenever no channel is live; callbacks re-read it to notice that Abort or Close has
        /// taken the channel in the meantime.
        /// </summary>
        private volatile IAsyncDVR2 _asyncDvr2;
        private volatile ConnectionState _connectionState;
        /// <summary>
        /// Caps both the received message size and the reader's array length at 100,000,000 bytes
        /// for either binding.
        /// </summary>
        private const int MaxMessageSize = 100000000;
        private const string DvrPath = "/DVR2";
        private readonly UserCredentials _userCredentials;
        private readonly EndpointAddress _endpointAddress;

        #endregion

        #region Constructors

        /// <summary>
        /// DibosWsConnector constructor
        /// Valid URI schemes: http and net.tcp.
        /// username and password can be empty.
        /// </summary>
        /// <param name="uri">Uniform Resource Identifier of an address. Might be a um URI
        /// (like "dvr-host.example:my-dvr-name") or an ip address
        /// (like "192.168.1.1").</param>
        /// <param name="userName">The user name used for login.</param>
        /// <param name="password">The password used for login.</param>
        /// <param name="clientInfo">The client info, e.g. VMS.DesignerTools.1.0.0.123.</param>
        public DibosWsConnector(string uri, string userName, string password, string clientInfo)
            : this(new Uri(uri + DvrPath), DibosWsHelper.CreateUserCredentials(userName, password, clientInfo))
        {
        }

        /// <summary>
        /// Takes prebuilt credentials but still appends the service path to the given address.
        /// </summary>
        public DibosWsConnector(string uri, UserCredentials userCredentials)
            : this(new Uri(uri + DvrPath), userCredentials)
        {
        }

        /// <summary>
        /// Uses the Uri as given, without appending the service path.
        /// </summary>
        public DibosWsConnector(Uri uri, UserCredentials userCredentials)
        {
            if (uri.Scheme == "http")
            {
                // The second argument enables a reliable session, which gives this HTTP binding
                // the session and ordered delivery that session contracts with ordered delivery
                // demand; MTOM sends large binary content efficiently.
                Binding = new WSHttpBinding(SecurityMode.None, true)
                {
                    MessageEncoding = WSMessageEncoding.Mtom,
                    MaxReceivedMessageSize = MaxMessageSize,
                    ReaderQuotas = {MaxArrayLength = MaxMessageSize},
                };
            }
            else if (uri.Scheme == "net.tcp")
            {
                // TCP already provides a session and ordered delivery, so no extra options are
                // needed.
                Binding = new NetTcpBinding(SecurityMode.None)
                {
                    MaxReceivedMessageSize = MaxMessageSize,
                    ReaderQuotas = {MaxArrayLength = MaxMessageSize},
                };
            }
            else
            {
                // Any other scheme, such as "https", fails here before the credentials or endpoint
                // are stored.
                throw new ArgumentException("Uri");
            }

            _userCredentials = userCredentials;

            _endpointAddress = new EndpointAddress(uri);
        }

        #endregion

        #region Properties

        public Binding Binding { get; private set; }

        protected IAsyncDVR2 AsyncDvr2
        {
            get { return _asyncDvr2; }
        }

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            protected set
            {
                // Only real changes are logged and reported, so setting the same state twice
                // notifies no one.
                if (ConnectionState != value)
                {
                    LogDebug(string.Format("Connection state changed {0}", value));
                    _connectionState = value;

                    // Copying the delegate first keeps a handler removed between the null check
                    // and the call from causing a null invocation.
                    Action<object, ConnectionState> handler = ConnectionStateChanged;
                    if (handler != null)
                    {
                        handler(this, value);
                    }

                    // Event subscribers run before the subclass hook.
                    OnConnectionStateChanged(value);
                }
            }
        }

        #endregion

        #region Public Methods

        public event Action<object, ConnectionState> ConnectionStateChanged;
        public event Action<object, DVRInfo2> DvrInfoAvailable;

        /// <summary>
        /// Returns at once; the outcome arrives later as Connected, Disconnected or LoginFailed
        /// through ConnectionStateChanged, and the catch only covers failure to start the lookup.
        /// </summary>
        public virtual void Connect()
        {
            try
            {
                Dns.BeginGetHostAddresses(_endpointAddress.Uri.Host, OnGetHostAddressesCompleted, null);
            }
            catch (Exception e)
            {
                LogDebug(string.Format("Failed to get host entry {0}: {1}", _endpointAddress.Uri.Host, e));
                Abort(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Closes gracefully and reports Disconnected.
        /// </summary>
        public virtual void Disconnect()
        {
            Close(ConnectionState.Disconnected);
        }

        #endregion

        #region Protected Methods

        protected virtual void OnConnectionStateChanged(ConnectionState newValue)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// EndGetHostAddresses rethrows a failed lookup so the handler aborts; the resolved
        /// addresses are discarded and the channel dials the host named in the URI.
        /// </summary>
        private void OnGetHostAddressesCompleted(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(() =>
            {
                Dns.EndGetHostAddresses(asyncResult);
                _channelFactory = new ChannelFactory<IAsyncDVR2>(Binding, _endpointAddress);
                var dvr2 = _channelFactory.CreateChannel();
                IAsyncDVR2 newAsyncDVR = dvr2;
                // Published before opening so that Disconnect or an abort can reach and tear down
                // a channel that is still opening.
                _asyncDvr2 = newAsyncDVR;

                ((ICommunicationObject)newAsyncDVR).BeginOpen(OnBeginOpenCompleted, null);
            });
        }

        /// <summary>
        /// A null channel here means Abort or Close already took it, so the login is skipped.
        /// </summary>
        protected virtual void OnBeginOpenCompleted(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(() =>
            {
                var asyncDvr2 = AsyncDvr2;
                if (asyncDvr2 != null)
                {
                    ((ICommunicationObject)asyncDvr2).EndOpen(asyncResult);
                    // Login is only sent once the channel has finished opening.
                    asyncDvr2.BeginInitialize(_userCredentials, OnBeginInitializeCompleted, null);
                }
            });
        }

        /// <summary>
        /// Subclasses can override this callback and still complete the login through
        /// EndInitialize.
        /// </summary>
        protected virtual void OnBeginInitializeCompleted(IAsyncResult asyncResult)
        {
            EndInitialize(asyncResult);
        }

        protected void EndInitialize(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(() =>
            {
                var asyncDvr2 = AsyncDvr2;
                if (asyncDvr2 != null)
                {
                    // If the returned object is not a DVRInfo2, the InvalidCastException reaches
                    // the general catch and the connection is aborted.
                    var dvrInfo = (DVRInfo2)asyncDvr2.EndInitialize(asyncResult);
                    OnInitialized(dvrInfo);
                }
            });
        }

        /// <summary>
        /// Null connection info yields Disconnected instead of Connected.
        /// </summary>
        protected virtual void OnInitialized(DVRInfo2 dvrInfo2)
        {
            if (dvrInfo2 != null)
            {
                // State is set before DvrInfoAvailable fires, so its handlers already see
                // Connected.
                ConnectionState = ConnectionState.Connected;

                Action<object, DVRInfo2> handler = DvrInfoAvailable;
                if (handler != null)
                {
                    handler(this, dvrInfo2);
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Connected to dibos {0} version {1}", _endpointAddress.Uri, dvrInfo2.Version);
                }
            }
            else
            {
                ConnectionState = ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Clause order matters: the fault, endpoint and security exceptions derive from
        /// CommunicationException and must precede it. Only wrong credentials close gracefully with
        /// LoginFailed; every other exception aborts with Disconnected.
        /// </summary>
        protected void InvokeAndCatchExceptions(Action action)
        {
            try
            {
                action();
            }
            catch (TimeoutException e)
            {
                LogDebug("TimeoutException: " + e.Message);
                Abort(ConnectionState.Disconnected);
            }
            catch (FaultException<WrongUserCredentialsException> e)
            {
                LogDebug("WrongUserCredentialsException: " + e.Message);
                Close(ConnectionState.LoginFailed);
            }
            catch (EndpointNotFoundException e)
            {
                LogDebug("EndpointNotFoundException: " + e.Message);
                Abort(ConnectionState.Disconnected);
            }
            catch (MessageSecurityException e)
            {
                LogDebug("MessageSecurityException: " + e.Message);
                Abort(ConnectionState.Disconnected);
            }
            catch (CommunicationException e)
            {
                LogDebug("CommunicationException: " + e.Message);
                Abort(ConnectionState.Disconnected);
            }
            catch (Exception e)
            {
                LogDebug(e.Message);
                Abort(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Tolerates a null channel and logs errors from Abort, so OnAbort runs in every case.
        /// </summary>
        private void Abort(ICommunicationObject channel)
        {
            try
            {
                if (channel != null)
                {
                    channel.Abort();
                }
            }
            catch (Exception ex)
            {
                LogDebug(ex.Message);
            }            

            OnAbort();
        }

        private void Abort(ConnectionState newConnectionState)
        {
            LogDebug("Abort");
            // State changes first, so listeners hear Disconnected before the channel is torn down.
            ConnectionState = newConnectionState;

            var asyncDvr2 = Interlocked.Exchange(ref _asyncDvr2, null);
            var channel = asyncDvr2 as ICommunicationObject;
            Abort(channel);
        }

        protected virtual void OnAbort()
        {
        }

        protected void Close(ConnectionState newConnectionState)
        {
            // The state changes before the channel is taken, so callers learn of it even when no
            // channel is live.
            ConnectionState = newConnectionState;
            ICommunicationObject channel = null;
            try
            {                                
                var asyncDvr2 = Interlocked.Exchange(ref _asyncDvr2, null);
                channel = asyncDvr2 as ICommunicationObject;
                if (channel != null)
                {
                    // The channel is passed as async state so OnChannelClosed can end the close on
                    // the same object after _asyncDvr2 has been cleared.
                    channel.BeginClose(OnChannelClosed, channel);
                }
            }
            catch (Exception e)
            {
                LogDebug(e.Message);
                // If starting the close throws, the channel is aborted instead; the state set
                // above stays as it is.
                Abort(channel);
            }
        }

        private void OnChannelClosed(IAsyncResult ar)
        {
            var channel = (ICommunicationObject)ar.AsyncState;
            try
            {
                channel.EndClose(ar);
                // The factory is closed only after its channel closes; a failure in either falls
                // back to aborting the channel.
                _channelFactory.Close();
                Logger.InfoFormat("Disconnected from DiBos '{0}'", _endpointAddress.Uri);
            }
            catch (Exception e)
            {
                LogDebug(e.Message);
                Abort(channel);
            }
        }

        /// <summary>
        /// Prefixes each message with the endpoint URI and skips formatting when debug logging is
        /// off.
        /// </summary>
        protected void LogDebug(string msg)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} - {1}", _endpointAddress.Uri, msg);
            }
        }

        #endregion
    }
}
