/*
 * Represents one DiBos server reached over DCOM and owns its cameras, inputs and relays.
 * Initialize creates the child devices through the adapter from the server's data object, then
 * Start asks DibosServerManager for a proxy and passes it two callbacks. When a proxy arrives,
 * GetSubDevices reads the control table from LiveImage2 and gives each info/control pair to the
 * child with the matching DiBos id. The state then becomes Connected, and the reset and
 * connection-check events are hooked. Losing the proxy or calling Stop releases it, and every
 * state other than Connected puts all children into error. CheckDriveStates, run on each
 * connection check, remembers drive states and raises DiskFailedEvent when a drive enters the
 * error state. dibosDesc also serves as the lock object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;
using ConnectionState = Ixdalin.Vms.Core.ConnectionState;
using Ixdalin.Vms.Core.DibosManager;
using interop.commoninterfaceslib;
using interop.jobserver;
using IVideoInfo = interop.jobserver.IVideoInfo;
using log4net;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Server.DCOM
{
    /// <summary> The implementation of the devices of the DiBos system. </summary>
    internal class DibosDcomServer : IDibosServer
    {
        #region Fields

        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosDcomServer));

        /// <summary>
        /// Filled in the order cameras, inputs, relays. GetSubDevices casts the first child whose
        /// id matches to the type its group expects, so ids must not repeat across device kinds.
        /// </summary>
        private readonly List<IDibosDcomDevice> children = new List<IDibosDcomDevice>();
        /// <summary>
        /// Maps each drive to its last seen enumDriveState. It is cleared on release, so after a
        /// reconnect every drive counts as new, and one already in error is reported again.
        /// </summary>
        private readonly Hashtable driveStates = new Hashtable();

        private DibosServerProperties dibosDesc;
        private DibosServerProxyServerImpl serverProxy;
        /// <summary>
        /// Ticket returned by RequestDibosServerProxy; proxies delivered with a different non-zero
        /// ticket are ignored.
        /// </summary>
        private int dibosServerManagerTicketId;
        /// <summary>
        /// Volatile because the manager's callbacks read and write it outside any lock.
        /// </summary>
        private volatile ConnectionState connectionState;

        #endregion

        #region Properties

        public ConnectionState ConnectionState {
            get { 
                return connectionState;
            }
            // The event is raised even when the value doesn't change, and both Reconnect and
            // Disconnected put every child into error.
            set {
                Logger.DebugFormat("DiBos {0}: ConnectionState changed to {1}", dibosDesc.NetworkAddress, value);
                connectionState = value;
                ConnectionStateEvent.Raise(this, value);
                
                if (value != ConnectionState.Connected)
                {
                    foreach (var child in children)
                    {
                        child.SetError();
                    }
                }
            }
        }
        #endregion

        #region IDibosServer Member

        #region Events

        public event Action<IDibosServer, ConnectionState> ConnectionStateEvent;
        public event Action<IDibosServer> ServerResetEvent;
        public event Action<IDibosServer, string> DiskFailedEvent;

        #endregion
        
        /// <summary> Initializes the device interface. Called by WCF if using WCF. </summary>
        /// <param name="deviceId"> device identifier.</param>
        /// <param name="name"> device name.</param>
        /// <param name="adapter"> device adapter.</param>
        /// <param name="args"> additional device specific arguments. </param>
        public void Initialize(Guid deviceId, string name, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            // Requires a DiBosServerDeviceDataObject under DibosDataObject and a DibosAdapter as
            // adapter; anything else throws InvalidCastException.
            var dibosDataObject = (DiBosServerDeviceDataObject)args["DibosDataObject"];
            dibosDesc = new DibosServerProperties(dibosDataObject);
            // Cleared first so that repeated initialization doesn't duplicate children or keep
            // stale drive states.
            driveStates.Clear();
            children.Clear();
            var dibosAdapter = (DibosAdapter)adapter;


            Logger.InfoFormat("Start dibos {0} over DCOM", dibosDataObject.NetworkAddress);
            Logger.DebugFormat("Dibos {0}: Initializing, creating devices ({1} cameras, {2} inputs, {3} relais)",
                dibosDesc.NetworkAddress, 
                dibosDataObject.Cameras.Count, dibosDataObject.Inputs.Count, dibosDataObject.Relays.Count);

            foreach (DiBosCameraDataObject camera in dibosDataObject.Cameras)
            {
                // The DCOM children read DibosId and DibosServer in their own Initialize;
                // DibosServer is the display name, which they use in log messages.
                var subargs = new Dictionary<string, object>
                    {
                        { "Number", camera.Number },
                        { "DibosId", camera.DibosId },
                        { "DibosServer", dibosDesc.DisplayName },
                        { "UseWebServices", false }
                    };
                var dibosVideo = dibosAdapter.CreateDevice<DibosVideo>(
                    camera.Id, camera.DisplayName, subargs);

                children.Add(dibosVideo.DiBosDomDevice);
            }

            foreach (DiBosInputDataObject input in dibosDataObject.Inputs)
            {
                var subarg = new Dictionary<string, object>
                    {
                        { "DibosId", input.DibosId },
                        { "DibosServer", dibosDesc.DisplayName },
                        { "UseWebServices", false }
                    };
                var dibosInput = dibosAdapter.CreateDevice<DibosInput>(input.Id, input.DisplayName, subarg);

               children.Add(dibosInput.DiBosDomDevice);
            }

            foreach (DiBosRelayDataObject relay in dibosDataObject.Relays)
            {
                var subarg = new Dictionary<string, object>
                    {
                        { "DibosId", relay.DibosId },
                        { "DibosServer", dibosDesc.DisplayName },
                        { "UseWebServices", false }
                    };
                var dibosRelay = dibosAdapter.CreateDevice<DibosRelay>(relay.Id, relay.DisplayName, subarg);

                children.Add(dibosRelay.DiBosDomDevice);
            }
            // Started only after all children exist, because the proxy callback hands pointers
            // only to children already in the list.
            Start();
        }

        private void Start()
        {
            Logger.InfoFormat("DiBos {0}: DiBos server device started", dibosDesc.NetworkAddress);
            // The same two callbacks must be passed again to ReleaseDibosServerProxy in Stop.
            DibosServerManager.RequestDibosServerProxy(dibosDesc, out dibosServerManagerTicketId,
                                                       DibosServerManagerDibosServerProxyAvailable,
                                                       DibosServerManagerDibosServerProxyNotAvailable);
            Logger.Info("Dibos start successfully completed.");
        }

        /// <summary> Stops the device. Called by WCF if using WCF. </summary>
        public void Stop()
        {
            // The proxy is released before the manager registration, and the connection state is
            // left unchanged.
            ReleaseServerProxy();
            DibosServerManager.ReleaseDibosServerProxy(dibosDesc, DibosServerManagerDibosServerProxyAvailable,
                                                       DibosServerManagerDibosServerProxyNotAvailable);
            Logger.InfoFormat("DiBos {0}: DiBos server device stopped", dibosDesc.NetworkAddress);
        }

        /// <summary> Shuts down the device. Called by WCF if using WCF. </summary>
        public void Shutdown()
        {
            Stop();
        }
        #endregion


        private void DibosServerManagerDibosServerProxyAvailable(DibosDescriptor desc, int ticketId, DibosServerProxyBase proxy)
        {
            if (desc != dibosDesc)
                return;

            Logger.InfoFormat("DiBos {0}: DiBos proxy available (connection state {1})",
                dibosDesc.NetworkAddress, ConnectionState);

            // Example: a proxy with ticket 0 while the state is Reconnect passes all three checks
            // and reconnects. With ticket 0 while Disconnected, or with a ticket from another
            // request, the callback returns early.
            if (ticketId == 0 && ConnectionState == ConnectionState.Disconnected)
            {
                return;
            }
            if (ticketId != 0 && ticketId != dibosServerManagerTicketId)
            {
                return;
            }
            if (ConnectionState == ConnectionState.Connected && serverProxy != null)
            {
                return;
            }

            // Shared with ReleaseServerProxy, so a release can't run between handing out pointers
            // and hooking the proxy events.
            lock (dibosDesc)
            {
                serverProxy = proxy as DibosServerProxyServerImpl;
                if (serverProxy != null) {
                    GetSubDevices(serverProxy.LiveImage2);
                }

                // Set after the children have received their pointers and initial states. When the
                // proxy isn't a DibosServerProxyServerImpl, the state still becomes Connected but
                // no sub-devices or events are set up.
                ConnectionState = ConnectionState.Connected;

                if (serverProxy != null)
                {
                    serverProxy.LiveImage2Events.LiveEventHandler += LiveImage2OnReset;
                    serverProxy.CheckConnectionEvent += CheckDriveStates;
                }
            }
        }

        private void DibosServerManagerDibosServerProxyNotAvailable(DibosDescriptor desc)
        {
            if (desc != dibosDesc)
                return;

            Logger.WarnFormat("DiBos {0}: DiBos proxy not available (anymore)", dibosDesc.NetworkAddress);
            ReleaseServerProxy();
            // Through the setter, Reconnect puts every child into error.
            ConnectionState = ConnectionState.Reconnect;
        }

        private void ReleaseServerProxy()
        {
            lock (dibosDesc)
            {
                if (serverProxy != null)
                {
                    serverProxy.LiveImage2Events.LiveEventHandler -= LiveImage2OnReset;
                    serverProxy.CheckConnectionEvent -= CheckDriveStates;
                    serverProxy = null;
                }
                // Cleared even when no proxy was held.
                driveStates.Clear();
            }
        }

        private void FireDriveFailed(char drive)
        {
            DiskFailedEvent.Raise(this, drive.ToString());
        }

        private void LiveImage2OnReset()
        {
            ServerResetEvent.Raise(this);
        }

        private void GetSubDevices(ILiveImage2 liveImage2)
        {
            // The GUIDs declared on the interop interfaces IVideoInfo and IInputInfo identify the
            // video and input groups in the control table. If either attribute is absent, nothing
            // is assigned.
            var videoInfoAttribute = Attribute.GetCustomAttribute(typeof(IVideoInfo), typeof(GuidAttribute));
            var videoInfoGuidAttribute = videoInfoAttribute as GuidAttribute;
            if (null != videoInfoGuidAttribute)
            {
                var videoGroupGuid = new Guid(videoInfoGuidAttribute.Value);
                var inputInfoAttribute = Attribute.GetCustomAttribute(typeof(IInputInfo), typeof(GuidAttribute));
                var inputInfoGuidAttribute = inputInfoAttribute as GuidAttribute;
                if (null != inputInfoGuidAttribute)
                {
                    var inputGroupGuid = new Guid(inputInfoGuidAttribute.Value);
                    object vControls;
                    liveImage2.GetControls(out vControls);
                    // Each row holds the group GUID in column 0, the info object in column 1 and
                    // the control in column 3. Bounds are read rather than assumed, so lower bound
                    // 1 and upper bound 5 give 5 controls.
                    var controls = (object[,])vControls;

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("DiBos {0}: Retrieved {1} controls", 
                            dibosDesc.NetworkAddress, controls.GetUpperBound(0) - controls.GetLowerBound(0) + 1);
                    }

                    for (int i = controls.GetLowerBound(0); i <= controls.GetUpperBound(0); ++i)
                    {
                        object groupValue = controls[i, 0];
                        // A group value that isn't a GUID string throws FormatException out of
                        // this method.
                        var groupGuid = new Guid(groupValue.ToString());
                        if (groupGuid == videoGroupGuid)
                        {
                            // Video rows without info are skipped; a null control still gives the
                            // child its initial status, but no sink is registered.
                            var info = controls[i, 1] as IVideoInfo;
                            var ctrl = controls[i, 3] as IVideoCtrl;
                            if (null != info)
                            {
                                foreach (var child in children)
                                {
                                    if (child.GetDibosId() == info.ID)
                                    {
                                        ((DibosDcomVideo)child).SetDiBosPointer(info, ctrl);
                                        break;
                                    }
                                }
                            }

                        }
                        else if(groupGuid == inputGroupGuid)
                        {
                            // Direct cast: an input-group row whose info isn't an IInputInfo
                            // throws InvalidCastException.
                            var info = (IInputInfo)controls[i, 1];
                            var ctrl = controls[i, 3] as IInputCtrl;
                            // Relays share the input group and are recognised by a control that
                            // also implements IOutputCtrl.
                            if (ctrl is IOutputCtrl)
                            {
                                var outputCtrl = ctrl as IOutputCtrl;
                                foreach (var child in children)
                                {
                                    if (child.GetDibosId() == info.ID)
                                    {
                                        ((DibosDcomRelay)child).SetDiBosPointer(info, outputCtrl);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                foreach (var child in children)
                                {
                                    if (child.GetDibosId() == info.ID)
                                    {
                                        ((DibosDcomInput)child).SetDiBosPointer(info, ctrl);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each CheckConnectionEvent. A new drive is recorded and reported if it is already
        /// in error; a known drive is reported only when it changes into error. Example: C goes OK,
        /// then ERROR (one report), stays ERROR (none), returns to OK (stored silently), then ERROR
        /// again (reported again). Any exception is logged and not rethrown.
        /// </summary>
        private void CheckDriveStates()
        {
            try
            {
                object info = serverProxy.DatabaseInfo.GetDrives();
                var drives = (object[])info;
                foreach (IDriveInfo driveInfo in drives)
                {
                    if (driveStates.ContainsKey(driveInfo.Drive))
                    {
                        if (driveInfo.State != (enumDriveState) driveStates[driveInfo.Drive])
                        {
                            if (driveInfo.State == enumDriveState.DRIVESTATE_ERROR)
                            {
                                FireDriveFailed(Convert.ToChar(driveInfo.Drive));
                            }
                            driveStates[driveInfo.Drive] = driveInfo.State;
                        }
                    }
                    else
                    {
                        driveStates.Add(driveInfo.Drive, driveInfo.State);
                        if (driveInfo.State == enumDriveState.DRIVESTATE_ERROR) 
                        {
                            FireDriveFailed(Convert.ToChar(driveInfo.Drive));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Logger.ErrorFormat("Dibos {0}: Failed to get drive info, reason: {1}",
                    dibosDesc.NetworkAddress, ex);
            }
        }

        #region Properties of a DiBos
        /// <summary>
        /// Descriptor handed to DibosServerManager and used as the lock object, with the display
        /// name added for children's log messages.
        /// </summary>
        private sealed class DibosServerProperties : DibosDescriptor
        {
            private readonly string displayName;

            public DibosServerProperties(DiBosServerDeviceDataObject dibosServerDo)
                : base(dibosServerDo.NetworkAddress, dibosServerDo.UserName, dibosServerDo.UserPassword)
            {
                displayName = dibosServerDo.DisplayName;
            }

            public string DisplayName
            {
                get { return displayName; }
            }
        }
    #endregion
    }
}
