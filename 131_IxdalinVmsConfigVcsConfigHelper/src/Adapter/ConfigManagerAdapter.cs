/*
 * Bridges the host's device editor to a VCS configuration control. ShowPage records the selected
 * device and its parent VRM, asks the page selector factory for a selector and passes it the
 * devices' connection strings. Callbacks from the control are handed to the invocation service's
 * BeginInvoke before they touch the object broker, data objects or events. Two timers drive the
 * connecting feedback: after a successful page selection, an 800 ms delay raises ShowWaitControl
 * and starts a 15 s timeout, and a settings-received callback cancels both and raises
 * ShowVcsControl. The static lastConnectedVrm is passed to the factory by ref and decides which
 * VRM connection reports are acted on.
 */
using System;
using System.Collections;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost;
using EditorActionResult = Ixdalin.HostApplication.Api.EditorActionResult;
using Ixdalin.Net;
using Ixdalin.StoreManagerUI;
using Ixdalin.Vms.Client.Shared.ErrorHandling;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.VcsConfigHelper;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter
{
    /// <summary>
    /// Implements IUpdatable as well as the adapter interface, so listeners learn of unit renames
    /// and save requests through the Update event.
    /// </summary>
    class ConfigManagerAdapter : IVcsConfigManagerAdapter, IUpdatable
    {
        /// <summary>
        /// Long-activity names matched verbatim in OnLongActivityChangedEvent; the Clear and
        /// Default names lead to the same rescanner call.
        /// </summary>
        private const string BasicIscsiConfiguration = "Basic iSCSI Configuration";
        private const string ClearIscsiConfiguration = "Clear iSCSI Configuration";
        private const string DefaultIscsiConfiguration = "Default iSCSI Configuration";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigManagerAdapter));

        /// <summary>
        /// connectingTimer delays the wait display, and connectingTimeoutTimer limits how long the
        /// wait lasts before an error is shown; both are wired in the constructor.
        /// </summary>
        private readonly FormsTimer connectingTimer = new FormsTimer();
        private readonly FormsTimer connectingTimeoutTimer = new FormsTimer();

        private readonly IConfigControlProvider vcsConfigControlProvider;
        private IConfigControl vcsConfigControl;
        /// <summary>
        /// Set once all six control events are subscribed; while it is false, each read of
        /// VcsConfigControl tries the subscription again.
        /// </summary>
        private bool areEventsRegistered;
        /// <summary>
        /// Static, so every adapter instance shares it. It is passed by ref to the page selector
        /// factory, which can replace it, and is cleared here on success, failure or disconnect.
        /// </summary>
        private static BaseVrmDataObject lastConnectedVrm;
        private readonly ObjectBroker broker;
        private readonly IInvokationService invokationService;
        private readonly IPageSelectorFactory pageSelectorFactory;
        private readonly IErrorHandler errorHandler;
        private readonly INetworkAddressValidatorFactory addressValidatorFactory;

        /// <summary>
        /// Device and parent VRM from the last ShowPage that got past its checks; the connection
        /// and long-activity callbacks use them later.
        /// </summary>
        private DataObject lastVcsDevice;
        private BaseVrmDataObject lastDeviceParentVrm;
        /// <summary>
        /// Display name of the device being connected, used in the timeout message and in the
        /// settings log.
        /// </summary>
        private string connectingDevice = string.Empty;
        /// <summary>
        /// Tick count when the last successful page selection began; until then it holds the
        /// construction time.
        /// </summary>
        private int showPageStartedTickCount = Environment.TickCount;
        private IIscsiLunRescanner iscsiLunRescanner;

        public ConfigManagerAdapter(
            IConfigControlProvider vcsConfigControlProvider,
            ObjectBroker broker,
            IInvokationService invokationService,
            IPageSelectorFactory pageSelectorFactory,
            IErrorHandler errorHandler,
            INetworkAddressValidatorFactory addressValidatorFactory,
            IIscsiLunRescanner iscsiLunRescanner)
        {
            this.vcsConfigControlProvider = vcsConfigControlProvider;
            this.broker = broker;
            this.invokationService = invokationService;
            this.pageSelectorFactory = pageSelectorFactory;
            this.errorHandler = errorHandler;
            this.addressValidatorFactory = addressValidatorFactory;
            this.iscsiLunRescanner = iscsiLunRescanner;
            // 800 ms before the wait control is shown, then 15 000 ms more before the connection
            // is reported as failed.
            connectingTimer.Interval = 800;
            connectingTimer.Tick += OnStartConnecting;
            connectingTimeoutTimer.Interval = 15000; //15 sec
            connectingTimeoutTimer.Tick += OnConnectionTimeout;
        }

        public IConfigControl VcsConfigControl
        {
            // Lazily fetches the control from the provider and subscribes the handlers once. If
            // fetching or subscribing throws, the handlers are removed again (removing one that
            // was never added has no effect), the error is reported and the flag stays false, so
            // the next read retries. In that case the value returned may be null or an
            // unsubscribed control.
            get
            {
                if (!areEventsRegistered)
                {
                    try
                    {
                        if (vcsConfigControl == null)
                        {
                            // Reuses a control fetched by an earlier failed attempt instead of
                            // asking the provider again.
                            vcsConfigControl = vcsConfigControlProvider.GetConfigControl();
                        }
                        vcsConfigControl.ccRequireSave += OnRequireSave;
                        vcsConfigControl.ccUnitNameChanged += OnUnitNameChanged;
                        vcsConfigControl.ccConnectionStatusChanged += OnVrmConnectionStatus;
                        vcsConfigControl.ccValueChanged += OnValueChanged;
                        vcsConfigControl.ccSettingsReceived += OnSettingsReceived;
                        vcsConfigControl.ccLongActivityChangedEvent += OnLongActivityChangedEvent;
                        areEventsRegistered = true;
                    }
                    catch (Exception ex)
                    {
                        if (vcsConfigControl != null)
                        {
                            vcsConfigControl.ccRequireSave -= OnRequireSave;
                            vcsConfigControl.ccUnitNameChanged -= OnUnitNameChanged;
                            vcsConfigControl.ccConnectionStatusChanged -= OnVrmConnectionStatus;
                            vcsConfigControl.ccValueChanged -= OnValueChanged;
                            vcsConfigControl.ccSettingsReceived -= OnSettingsReceived;
                            vcsConfigControl.ccLongActivityChangedEvent -= OnLongActivityChangedEvent;
                        }
                        errorHandler.HandleError(this, new MessageEventArgs(ex.Message, MessageType.Error));
                    }
                }
                return vcsConfigControl;
            }
        }

        /// <summary>
        /// Passes the start or end of the iSCSI long activities to the rescanner, together with the
        /// device from the last ShowPage; other activity names are ignored.
        /// </summary>
        private void OnLongActivityChangedEvent(string name, bool active)
        {            
            if (name == BasicIscsiConfiguration)
            {
                iscsiLunRescanner.OnBasicSetup(lastVcsDevice, active);
            }
            else if (name == ClearIscsiConfiguration || name == DefaultIscsiConfiguration)
            {
                iscsiLunRescanner.OnClearTargets(lastVcsDevice, active);
            }

        }

        /// <summary>
        /// Raised in the connecting sequence: wait after the 800 ms delay, VCS control when
        /// settings arrive, error on timeout.
        /// </summary>
        public event EventHandler ShowVcsControl;
        public event EventHandler ShowWaitControl;
        public event EventHandler ShowErrorControl;

        /// <summary>
        /// Only RCP+ values are handled. The upper 16 bits of the opcode pick the action, e.g.
        /// 0x008B0130 &gt;&gt; 16 = 0x8B. Motion-related replies go to OnMotionChanged, the listed
        /// configuration replies mark the configuration dirty, and all work is queued through
        /// BeginInvoke.
        /// </summary>
        private void OnValueChanged(string device, string id, object val)
        {
            var rcppValue = val as Vcs.VidosLite.ConfigManager.RcppTools.RcpPlusValue;
            if (rcppValue == null)
            {
                return;
            }

            switch (rcppValue.opCode >> 16)
            {
                case 0x8B:// read query result, rsp, 139
                case 0x800:// SND acknowledge(rsp), 2048
                case 0xA65:// READ ESCAPE (rsp), 2661
                    invokationService.BeginInvoke(() => OnMotionChanged(rcppValue, id, device));
                    break;
                case 0x09D3:// READ CONFIG DATAfeature set 17.8, 2515
                case 0x09F6:// READ CONFIG DATA feature set 18.5, 2550
                    invokationService.BeginInvoke(() => SetConfigurationDirty(device));
                    break;
                case 0x0914:// iSCSI Control - A.S.A.P. with iSCSI command, 2324
                    invokationService.BeginInvoke(() => SetConfigurationDirty(device));
                    break;
                case 0x0B10:// SW TINT - Tamper Detection .19, 2832
                    invokationService.BeginInvoke(() => SetConfigurationDirty(device));
                    break;
            }
        }

        /// <summary>
        /// Adds a throwaway tree node and removes it at once, so the broker's contents end up
        /// unchanged; the only effect is whatever the broker does on Add and Remove.
        /// </summary>
        private void SetConfigurationDirty(string device)
        {
            DataObject changeInformer = new LogicalTreeNode();
            broker.Add(changeInformer);
            broker.Remove(changeInformer);
        }

        /// <summary>
        /// Reads the motion flag for the video input named by id, warns when it is off, and copies
        /// it onto the matching camera of the encoder whose network address equals networkAddress.
        /// </summary>
        private void OnMotionChanged(Vcs.VidosLite.ConfigManager.RcppTools.RcpPlusValue rcppValue, string id, string networkAddress)
        {
            ushort videoInputNumber = Vcs.VidosLite.ConfigManager.RcppTools.RcpPlusValue.GetRcppNumDescr(id);
            bool isEnabled = false;
            // Matched on the full opcode; any other opcode leaves isEnabled false and so raises
            // the warning.
            switch (rcppValue.opCode)
            {
                case 0x08000030:
                    isEnabled = rcppValue.GetBool(videoInputNumber);
                    break;
                case 0x008B0130:
                    isEnabled = rcppValue.GetByte(videoInputNumber) != 2;
                    break;
                case 0x0A650130:
                    isEnabled = rcppValue.GetByte(videoInputNumber) != 0xFD;
                    break;
            }
            // The warning is raised before the encoder lookup, so it appears even when no encoder
            // matches.
            if (isEnabled == false)
            {
                errorHandler.HandleError(this, new MessageEventArgs(Resources.NoMotionNoSmartSearch, MessageType.Warning));
            }
            var encoder = broker[typeof(VcsEncoderDeviceDataObject)].Filter("NetworkAddress", networkAddress).GetFirst() as VcsEncoderDeviceDataObject;
            if (encoder == null)
            {
                return;
            }
            // Stops at the first camera whose VideoInputNumber matches; if none match, no camera
            // is changed.
            foreach (VcsCameraDataObject camera in encoder.Cameras)
            {
                // For this opcode the loop ends on the first camera either way. The flag is set
                // only when the input number is 0 and the encoder has exactly one camera;
                // otherwise an error is logged.
                if (rcppValue.opCode == 0x008B0130)
                {
                    // RCPP protocol seems to invert the RSP vs the RPLUS index; this MD ECO message has no general Rpp focus
                    var cameraCount = encoder.Cameras.ToArray().Length;
                    if (videoInputNumber == 0 && cameraCount == 1)
                    {
                        camera.MotionEnabled = isEnabled;
                        return;
                    }
                    Logger.ErrorFormat("Could not find camera data object! videoInputNumber = {0}, camera count = {1}. Expected: videoInputNumber = 0, camera count = 1 ", videoInputNumber, cameraCount);
                    return;
                }
                if (camera.VideoInputNumber == videoInputNumber)
                {
                    camera.MotionEnabled = isEnabled;
                    return;
                }
            }
        }

        /// <summary>
        /// Queued through BeginInvoke. A status report is acted on only when its ip matches the
        /// address of lastConnectedVrm, so reports are ignored while no VRM connection is recorded.
        /// </summary>
        private void OnVrmConnectionStatus(ConnectionStatus status, ErrorType errorType, string message, string ip)
        {
            invokationService.BeginInvoke(
                () =>
                {
                    Logger.InfoFormat(
                        "VRM ConnectionStatus: {0} - Ip: {1} - ErrorType: '{2}' - message: {3} - lastConnectedVrm: {4}",
                        status,
                        ip,
                        errorType,
                        message,
                        lastConnectedVrm);

                    if (!MatchIpAddresses(ip, lastConnectedVrm))
                    {
                        Logger.DebugFormat("  Bailing out: MatchIpAddresses returns false for: '{0}' and '{1}'", ip, lastConnectedVrm);
                        return;
                    }

                    switch (status)
                    {
                        case ConnectionStatus.ConnectPending:
                            Logger.DebugFormat("   ConnectPending - No action.");
                            break;
                        case ConnectionStatus.ConnectSuccessful:
                            {
                                // Cleared before asking the factory for a selector with false, so
                                // the factory sees no recorded VRM and can set one again through
                                // the ref argument.
                                lastConnectedVrm = null;
                                var device = DeviceToStringConverter.ConvertDeviceToString(lastVcsDevice);
                                string[] connectionStrings = { device };
                                Logger.DebugFormat("   Step1: GetPageSelector for: {0}. Resetting lastConnectedVrm to null.", device);
                                var pageSelector = pageSelectorFactory.GetPageSelector(false, lastVcsDevice, lastDeviceParentVrm, ref lastConnectedVrm);
                                Logger.DebugFormat("   Step2: SelectPage for: {0} at {1}.", device, pageSelector.GetType().Name);
                                pageSelector.SelectPage(connectionStrings);
                                break;
                            }
                        case ConnectionStatus.ConnectFailure:
                            lastConnectedVrm = null;
                            Logger.DebugFormat("   ConnectionLost. Resetting lastConnectedVrm to null.");
                            break;
                        // Unlike ConnectSuccessful, this keeps lastConnectedVrm and passes true to
                        // the factory.
                        case ConnectionStatus.NewConnected:
                            {
                                var device = DeviceToStringConverter.ConvertDeviceToString(lastVcsDevice);
                                string[] connectionStrings = { device };
                                Logger.DebugFormat("   Step1: GetPageSelector for: {0}", device);
                                var pageSelector = pageSelectorFactory.GetPageSelector(true, lastVcsDevice, lastDeviceParentVrm, ref lastConnectedVrm);
                                Logger.DebugFormat("   Step2: SelectPage for: {0} at {1}.", device, pageSelector.GetType().Name);
                                pageSelector.SelectPage(connectionStrings);
                                break;
                            }
                        case ConnectionStatus.Disconnected:
                            {
                                lastConnectedVrm = null;
                                Logger.DebugFormat("   Disconnected. Resetting lastConnectedVrm to null.");
                                break;
                            }
                    }
                });
        }

        /// <summary>
        /// Parses both addresses and compares the parsed values. Returns false for a null VRM or an
        /// empty ip, and also when either address fails to parse or validate; those last two cases
        /// log a warning.
        /// </summary>
        private static bool MatchIpAddresses(string receivedVrmIp, BaseVrmDataObject vrm)
        {
            if (vrm == null || string.IsNullOrEmpty(receivedVrmIp))
            {
                return false;
            }

            IpAddressWithPort receivedIpAndPort;
            if (!IpAddressWithPort.TryParse(receivedVrmIp, 0, out receivedIpAndPort) || !IpAddress.IsValid(receivedIpAndPort.Ip))
            {
                Logger.WarnFormat("Received ip from CmLib is invalid: {0}", receivedVrmIp);
                return false;
            }

            IpAddressWithPort vrmIpAndPort;
            if (!IpAddressWithPort.TryParse(vrm.NetworkAddress, 0, out vrmIpAndPort) || !IpAddress.IsValid(vrmIpAndPort.Ip))
            {
                Logger.WarnFormat("The networkaddress of VRM is invalid: {0}", vrm.NetworkAddress);
                return false;
            }

            return receivedIpAndPort.Equals(vrmIpAndPort);
        }

        /// <summary>
        /// Looks up the device by network address across the four unit types in order and takes the
        /// first hit. A VRM hit is not renamed; any other named object gets the new display name
        /// and an Update with DataChangedAction.None.
        /// </summary>
        private void OnUnitNameChanged(string device, string value)
        {
            invokationService.BeginInvoke(
                () =>
                    {
                        Logger.DebugFormat("Received new unit name for {0}: {1}", device, value);

                        var unitTypes = new[]
                                            {
                                                typeof(VideoSDKEncoderDataObject), typeof(DecoderDeviceDataObject), 
                                                typeof(StreamingGatewayDataObject), typeof(BaseVrmDataObject)
                                            };
                        var dataObject = unitTypes.Select(type => broker[type].Filter("NetworkAddress", device).GetFirst()).FirstOrDefault(s => s != null);
                        var namedObject = dataObject as INamedObject;
                        if (namedObject != null && !(namedObject is BaseVrmDataObject))
                        {
                            namedObject.DisplayName = value;
                            RaiseUpdate(new UpdateEventArgs(DataChangedAction.None));
                        }
                    });
        }

        /// <summary>
        /// Turns the control's save request into an Update event with
        /// DataChangedAction.DataObjectsModified, raised through the invocation service.
        /// </summary>
        private void OnRequireSave()
        {
            invokationService.BeginInvoke(
                () =>
                    {
                        Logger.Debug("Received 'save required' event.");
                        RaiseUpdate(new UpdateEventArgs(DataChangedAction.DataObjectsModified));
                    });
        }

        /// <summary>
        /// Returns Error only for an empty list or a missing control. Every other outcome returns
        /// Success, including a list holding non-CmlibDevice items, a null first device or a caught
        /// NullReferenceException. Only the first item sets lastVcsDevice and lastDeviceParentVrm,
        /// but every item adds a connection string.
        /// </summary>
        public EditorActionResult ShowPage(IList vcsDeviceList)
        {
            if (vcsDeviceList.Count == 0)
            {
                Logger.ErrorFormat("Parameter vcsDeviceList: list is empty but must include at least one element");
                return EditorActionResult.Error;
            }

            IConfigControl configControl = VcsConfigControl;
            if (configControl == null)
            {
                Logger.ErrorFormat("this.VcsConfigControl is null");
                return EditorActionResult.Error;
            }

            // Checked before the conversion loop because DeviceToStringConverter throws for items
            // that do not implement ICmlibDevice.
            if (!vcsDeviceList.Cast<object>().All(listItem => listItem is ICmlibDevice))
            {
                return EditorActionResult.Success;
            }

            DataObject vcsDevice = null;
            var vcsDeviceListItem0 = vcsDeviceList[0];
            // The first item may wrap a device together with its parent VRM; otherwise the item
            // itself is the device and the parent stays null.
            var vcsDeviceWithVrmParent = vcsDeviceListItem0 as IVcsDeviceWithParentVrm;
            BaseVrmDataObject parentVrm = null;
            if(vcsDeviceWithVrmParent != null)
            {
                vcsDevice = vcsDeviceWithVrmParent.Device;
                parentVrm = vcsDeviceWithVrmParent.ParentVrm;
            }
            else
            {
                vcsDevice = vcsDeviceListItem0 as DataObject;
            }
            if (vcsDevice == null)
            {
                return EditorActionResult.Success;
            }

            lastDeviceParentVrm = parentVrm;
            lastVcsDevice = vcsDevice;

            string[] connectionStrings = new string[vcsDeviceList.Count];
            for (int i = 0; i < vcsDeviceList.Count; i++)
            {
                connectionStrings[i] = DeviceToStringConverter.ConvertDeviceToString(vcsDeviceList[i]);
            }

            try
            {
                Logger.DebugFormat("Step1: GetPageSelector for: {0}", ToDebugString(lastVcsDevice));
                // Passes lastConnectedVrm by ref, so the factory can replace the shared static
                // value.
                var pageSelector = pageSelectorFactory.GetPageSelector(true, lastVcsDevice, lastDeviceParentVrm, ref lastConnectedVrm);
                Logger.DebugFormat("Step2: SelectPage for: {0} at {1}.", string.Join(",", connectionStrings), pageSelector.GetType().Name);
                var selectPageResult = pageSelector.SelectPage(connectionStrings);
                // A true result starts the connecting feedback: the timeout timer is stopped and
                // the 800 ms timer started, so a new selection cuts short any running timeout.
                if (selectPageResult)
                {
                    connectingDevice = ((INamedObject)vcsDevice).DisplayName;
                    showPageStartedTickCount = Environment.TickCount;
                    Logger.DebugFormat("Step3 (selectPageResult was true): this.connectingDevice = {0}.", connectingDevice);
                    connectingTimeoutTimer.Stop();
                    connectingTimer.Start();
                }
                else
                {
                    Logger.DebugFormat("Step3 (selectPageResult was false)");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                MessageBox.ShowError(Resources.ShowPageException);
                Logger.ErrorFormat("NullReferenceException stacktrace:\n{0}", nullReferenceException.StackTrace);
            }
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Formats a data object for logs. It gives Null for null, the type name with its
        /// CmlibConnection for a CmlibDevice, and the type name with its ToString text otherwise.
        /// </summary>
        private static string ToDebugString(DataObject dataObject)
        {
            if (dataObject == null)
            {
                return "Null";
            }

            var cmlibDevice = dataObject as ICmlibDevice;
            if (cmlibDevice == null)
            {
                return string.Format("{0} ({1})", dataObject.GetType().Name, dataObject);
            }
            return string.Format("{0} ({1})", dataObject.GetType().Name, cmlibDevice.CmlibConnection);
        }

        /// <summary>
        /// Asks for a selector for the last shown device and gives it an empty list of connection
        /// strings.
        /// </summary>
        public void ClosePage()
        {
            var pageSelector = pageSelectorFactory.GetPageSelector(true, lastVcsDevice, lastDeviceParentVrm, ref lastConnectedVrm);
            pageSelector.SelectPage(new string[0]);
        }

        /// <summary>
        /// Fires 15 s after the wait control was shown if no settings have arrived. It stops itself
        /// so the error appears once, then shows the error control and a message naming
        /// connectingDevice.
        /// </summary>
        private void OnConnectionTimeout(object sender, EventArgs eventArgs)
        {
            connectingTimeoutTimer.Stop();
            if (ShowErrorControl != null)
            {
                ShowErrorControl(this, new EventArgs());
            }
            MessageBox.ShowError(string.Format(Resources.CannotConnectToDevice, connectingDevice));
        }

        /// <summary>
        /// Fires once, 800 ms after a successful page selection. It shows the wait control and
        /// starts the 15 s timeout.
        /// </summary>
        private void OnStartConnecting(object sender, EventArgs eventArgs)
        {
            connectingTimer.Stop();
            if (ShowWaitControl != null)
            {
                ShowWaitControl(this, new EventArgs());
            }
            connectingTimeoutTimer.Start();
        }

        #region IUpdatable Members

        /// <summary>
        /// Explicit interface event that forwards to the private update event, which RaiseUpdate
        /// fires.
        /// </summary>
        event EventHandler<UpdateEventArgs> IUpdatable.Update
        {
            add { update += value; }
            remove { update -= value; }
        }

        private event EventHandler<UpdateEventArgs> update;

        /// <summary>
        /// Copies the delegate to a local, so a handler removed between the null check and the call
        /// cannot cause a NullReferenceException.
        /// </summary>
        private void RaiseUpdate(UpdateEventArgs eventArgs)
        {
            var handler = update;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Ends the connecting sequence by stopping both timers and raising ShowVcsControl. Slow
        /// arrivals are logged first when the device is an encoder. Integer division means 4999 ms
        /// gives 4, which is not logged, and 5000 ms gives 5, which is.
        /// </summary>
        private void OnSettingsReceived()
        {
            int differenceSec = (Environment.TickCount - showPageStartedTickCount)/1000;
            if (differenceSec > 4)
            {
                var encoder = lastVcsDevice as VcsEncoderDeviceDataObject;
                if (encoder != null)
                {
                    var firmwareAndHardwareVersion = string.Empty;
                    // Reading the property may fetch the control and subscribe its events if that
                    // has not happened yet.
                    if (this.VcsConfigControl != null)
                    {
                        firmwareAndHardwareVersion = string.Format(
                            " , Firmware: '{0}', Hardware: '{1}'",
                            this.VcsConfigControl.FirmwareVersion(connectingDevice),
                            this.VcsConfigControl.HardwareVersion(connectingDevice));
                    }
                    Logger.InfoFormat(
                        "Settings received for '{0}' after {1} seconds{2}",
                        this.connectingDevice,
                        differenceSec,
                        firmwareAndHardwareVersion);
                }
            }

            connectingTimer.Stop();
            connectingTimeoutTimer.Stop();
            if (ShowVcsControl != null)
            {
                ShowVcsControl(this, new EventArgs());
            }
        }

        #endregion

    }

    /// <summary>
    /// Carries the kind of change for IUpdatable.Update: None after a rename, DataObjectsModified
    /// after a save request.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs(DataChangedAction dataChangedAction)
        {
            DataChangedAction = dataChangedAction;
        }

        public DataChangedAction DataChangedAction { get; private set; }
    }
}
