/*
 * Hosts the device tree configuration page: a tree whose nodes come from the object repository
 * sits beside a properties panel, and that panel shows the editor chosen for the selected node's
 * type. Selection changes arrive through an event merger. Each one updates the Remove and Rename
 * buttons, unloads the previous editor and loads the next one, and the tree's BeforeSelect can
 * veto leaving an editor whose deactivation fails. Device connection changes, node state changes
 * and newly created devices are handled on the UI thread before the tree is touched. The host's
 * lifecycle calls (activate, deactivate, reactivate, accept, cancel, request to deactivate) add
 * and remove menu providers and event handlers in pairs, save or reject the repository, and show
 * confirmation dialogs for locked devices and DCOM DiBos servers. Every tree refresh clears the
 * cached children first, so the controller rereads children from the repository.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Controls.Toolkit.DragAndDrop;
using Ixdalin.Controls.Toolkit.DragAndDrop.UltraTree;
using Ixdalin.Controls.Toolkit.FilterProvider;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.Gui.Support.AutomaticWaitCursor;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.DeviceTree.Api;
using Ixdalin.Vms.Config.Editor;
using Ixdalin.Vms.Config.IdlePinger;
using Ixdalin.Vms.Config.SharedMenuProviders;
using Ixdalin.Vms.Config.TooltipProvider;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Config.VcsConfigHelper;
using Ixdalin.Vms.Config.VcsConfigHelper.Editor;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using Ixdalin.Vms.Shared.PowerViewer;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTree;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VirtualInputs;
using ObjectRepository.Toolkit;
using ObjectRepository.Vms.Events;
using GuiTreeController = Ixdalin.Controls.Toolkit.GuiTreeController;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using Url = Ixdalin.Utilities.Url;
using DataObject = ObjectRepository.DataObject;
using Tool = Ixdalin.Vms.Config.Core.Tool;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using SelectType = Infragistics.Win.UltraWinTree.SelectType;
using INetworkDevice = ObjectRepository.Packages.Vms.INetworkDevice;
using Ixdalin.Vms.Config.VcsConfigurator.View;
using Ixdalin.Vms.Config.VcsConfigurator;
using CheckSoftwareVersionResultEnum = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.CheckSoftwareVersionResultEnum;
using ConnectionArg = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.ConnectionArg;
using ICheckSoftwareVersion = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.ICheckSoftwareVersion;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Infragistics.Shared.Controls;
using Infragistics.Win.Misc;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    /// <summary>
    /// ConfigurationControl for the devices
    /// </summary>
    [VisibleInPowerViewer(true)]
    internal class DeviceTreeConfigurationPage : ConfigurationControl
    {
        /// <summary>
        /// Timeout in milliseconds passed to the streaming gateway version check in
        /// VerifyVsgVersion.
        /// </summary>
        private const int VsgConnectionTimeoutMsec = 2000;

        /// <summary>
        /// Static, so it is shared by every instance of this page. Only the first OnActivate in the
        /// process selects the root node this way and skips attaching the selection handler, which
        /// the constructor has already attached.
        /// </summary>
        private static bool isFirstActivation = true;

        /// <summary>
        /// Editor currently shown in panelProperties, chosen by EditorProviderFactory from the type
        /// of the first selected tag; null when that type has no editor.
        /// </summary>
        private IDeviceEditor deviceEditor;

        /// <summary>
        /// Editor active before the latest selection change; UnloadPreviousEditor compares it with
        /// deviceEditor to decide whether filter entries are copied back and whether StopAction is
        /// needed.
        /// </summary>
        private IDeviceEditor previousDeviceEditor;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DeviceTreeConfigurationPage));

        private readonly UltraTreeController deviceTreeController;

        private UltraTree deviceTree;

        private Splitter splitter;

        private Panel panelProperties;

        /// <summary>
        /// Ids of encoders and decoders already listed in a locked-device warning.
        /// ValidateLockedDevices only adds to it, so each device is reported at most once per page
        /// instance.
        /// </summary>
        private ArrayList protectedDevices = new ArrayList();

        private HierarchicalType2MultiMenuProviderMap menuProvider;

        private UltraTreeDragOverController deviceTreeDragOver;

        private UltraTreeDragDropController deviceTreeDradDrop;

        private Tool removeButton;

        private Tool renameButton;

        private Tool refreshButton;

        private readonly IContainer components;

        private RenameProvider renameHandler;

        private RemoveProvider removeHandler;

        private RefreshStateProvider refreshStateHandler;

        private ICapabilitiesUpdater capabilitiesUpdater;

        private MenuProvider changePoolMenu;

        private MenuProvider replaceVrmDeviceMenu;

        /// <summary>
        /// Last appearance passed to OnAppearanceChanged; LoadDeviceEditor applies it to every
        /// editor loaded afterwards.
        /// </summary>
        private Appearance appearance;

        private readonly UltraTreeEventMerger eventMerger;

        /// <summary>
        /// Tag path of the last handled selection, used to skip a repeated selection event and, in
        /// OnActivate, to find and reselect the same node after the tree is rebuilt.
        /// </summary>
        private object[] previousSelectedTagPath;

        /// <summary>
        /// Number of nodes in the last handled selection, checked together with
        /// previousSelectedTagPath.
        /// </summary>
        private int previousSelectionCount;

        private bool scanNetworkDlgOpened;

        /// <summary>
        /// Set once the DCOM DiBos warning has been shown; after that ValidateDibosDevice no longer
        /// asks, whatever the answer was.
        /// </summary>
        private bool dcomDibosWarned;

        /// <summary>
        /// True only after a validation that passed during application shutdown, so a repeated
        /// shutdown request does not show the dialogs again; OnReActivate clears it.
        /// </summary>
        private bool validationResultAlreadyCalculated;

        /// <summary>
        /// Caching wrapper around DeviceTreeChildrenProvider, created in InitTree; BeforeTreeUpdate
        /// clears it before every tree update so the update sees the current repository.
        /// </summary>
        private CachedChildrenProvider childrenProvider;

        /// <summary>
        /// Applies the filter box filter to the tree; HandleFilterChanged sets its Filter and the
        /// caption suffix provider reads from it.
        /// </summary>
        private DeviceTreeFilterVisibilityProvider visibilityProvider;

        private readonly IIpConfigDialogFactory ipConfigDialogFactory;

        private readonly IPortMappingManager portMappingManager;

        private readonly IMirroredVrmManager mirroredVrmManager;

        private readonly IVrmVersionChecker vrmVersionChecker;

        private readonly ICheckSoftwareVersion vsgVersionChecker;

        private readonly CapabilitiesUpdaterFactory capabilitiesUpdaterFactory;

        private readonly ITreeNodeEditInfoProvider treeNodeEditingForPowerViewer;

        private readonly IDeviceStatePinger deviceStatePinger;

        private readonly IServiceStatePinger serviceStatePinger;

        private readonly ISnmpTrapConfigurationProvider snmpTrapConfigurationProvider;

        /// <summary>
        /// True inside the PowerViewer configuration; then no capabilities updater is created and
        /// the NVR manager and IP password buttons are not added.
        /// </summary>
        private readonly bool isPowerViewerConfiguration;

        /// <summary>
        /// Stores the injected services, builds the designer controls and wires the tree controller
        /// and the event sources that stay subscribed while the page exists. InitializeComponent
        /// has to run first because the controller, the event merger and the tooltip filter all
        /// take deviceTree. Tree providers are not set here; InitTree installs them once the window
        /// handle exists.
        /// </summary>
        public DeviceTreeConfigurationPage(IIpConfigDialogFactory ipConfigDialogFactory, IPortMappingManager portMappingManager, IMirroredVrmManager mirroredVrmManager, DataChangedNotifier dataChangedNotifier, MenuProvider changePoolMenu, IVrmVersionChecker vrmVersionChecker, ITreeNodeEditInfoProvider treeNodeEditingForPowerViewer, bool isPowerViewerConfiguration, MenuProvider replaceVrmDeviceMenu, ICheckSoftwareVersion vsgVersionChecker, CapabilitiesUpdaterFactory capabilitiesUpdaterFactory, IDeviceStatePinger deviceStatePinger, IServiceStatePinger serviceStatePinger, ISnmpTrapConfigurationProvider snmpTrapConfigurationProvider)
        {
            this.ipConfigDialogFactory = ipConfigDialogFactory;
            this.portMappingManager = portMappingManager;
            this.mirroredVrmManager = mirroredVrmManager;
            this.vrmVersionChecker = vrmVersionChecker;
            this.vsgVersionChecker = vsgVersionChecker;
            this.capabilitiesUpdaterFactory = capabilitiesUpdaterFactory;
            this.treeNodeEditingForPowerViewer = treeNodeEditingForPowerViewer;
            this.deviceStatePinger = deviceStatePinger;
            this.serviceStatePinger = serviceStatePinger;
            this.snmpTrapConfigurationProvider = snmpTrapConfigurationProvider;
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
            this.InitializeComponent();
            // Context menus for a selection are shown explicitly by
            // ShowDeviceTreeControllerContextMenu after the selection has been handled.
            this.deviceTreeController = new UltraTreeController(this.deviceTree) { DeferContextMenu = true };
            this.deviceTreeController.AutoSelectNewNodesMode = AutoSelectNewNodesMode.FirstNotVisibleOrNewlyAdded;
            // Selection is handled through the merger's AfterNodeSelect, not the tree's own event,
            // with 500 passed to the merger. The handler is attached here once, which is why the
            // first OnActivate does not attach it again.
            eventMerger = new UltraTreeEventMerger(deviceTree, 500);
            eventMerger.AfterNodeSelect += OnDeviceTreeAfterSelect;
            // Both connection and node state notifications may arrive off the UI thread;
            // OnDeviceConnectionChange re-posts itself with BeginInvoke in that case.
            ServiceProvider.GetObject<IIdlePinger>().OnDeviceConnectionChanged += this.OnDeviceConnectionChange;
            DeviceTree.DeviceTree.OnNodeStateChanged += OnDeviceConnectionChange;
            // setup device tree tooltip provider
            this.deviceTree.CreationFilter = new ToolTipItemCreationFilter(isPowerViewerConfiguration);

            // Devices created by the VCS factory get an immediate state refresh through
            // OnDeviceCreated.
            VcsDeviceFactory.Instance.OnDeviceCreated += OnDeviceCreated;

            this.FilterTextBox.Enabled = true;
            this.FilterTextBox.NullText = Resources.IDS_FILTER_DEVICE_TREE;
            // Each change of the filter text rebuilds the visible tree through
            // HandleFilterChanged.
            this.FilterTextBox.FilterChanged += this.HandleFilterChanged;
            this.FilterTextBox.ResetSize();

            // Lets other components request a tree update or a change of the repository dirty flag
            // through the shared notifier.
            dataChangedNotifier.DataChanged += this.OnDataChangedNotifierDataChanged;
            this.changePoolMenu = changePoolMenu;
            this.replaceVrmDeviceMenu = replaceVrmDeviceMenu;

            // set areas
            AreaServiceAccessor.SetArea(AreasEnum.FilterBoxArea, new Control[] { this.FilterTextBox });
            // InitTree and AddToolbarButtons later refer to these same area names for the menu
            // provider and the toolbar buttons.
            AreaServiceAccessor.SetArea(AreasEnum.DeviceTreeArea, new Control[] { this.deviceTree });

        }

        #region DataChangedNotifier

        /// <summary>
        /// Dispatches the three supported notifier actions; UpdateTree clears the children cache
        /// before updating, like every refresh in this class. Any other action throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void OnDataChangedNotifierDataChanged(object sender, DataChangedEventArgs dataChangedEventArgs)
        {
            switch (dataChangedEventArgs.DataChangedAction)
            {
                case DataChangedAction.UpdateTree:
                    this.BeforeTreeUpdate();
                    this.deviceTreeController.Update();
                    break;

                case DataChangedAction.SetDirty:
                    this.SetRepositoryDirty();
                    break;

                case DataChangedAction.UpdateDirty:
                    this.UpdateRepositoryDirty();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("dataChangedEventArgs");
            }
        }

        #endregion

        /// <summary>
        /// The return value of TryGetFilter is not checked, so whatever it writes to filter,
        /// possibly null, becomes the visibility provider's filter before the tree is rebuilt.
        /// </summary>
        private void HandleFilterChanged(object sender, FilterChangedEventArgs e)
        {
            IFilter filter;
            e.TryGetFilter(out filter);
            this.visibilityProvider.Filter = filter;

            this.BeforeTreeUpdate();
            // Automatic selection of new nodes is off only for this update, so nodes that become
            // visible through the filter are not selected; it is switched back on right after.
            this.deviceTreeController.AutoSelectNewNodes = false;
            this.deviceTreeController.Update();
            this.deviceTreeController.AutoSelectNewNodes = true;
            // Freeze is called on the visibility provider only after the update has run with the
            // new filter.
            this.visibilityProvider.Freeze();

            //Select root node if the tree is filtered in such a way
            //that the currently selected node gets filtered out.
            if (deviceTree.SelectedNodes.Count > 0 && deviceTreeController.FindNode(deviceTree.SelectedNodes[0].Tag) == null)
            {
                // Only the first selected node's tag is looked up; when FindNode no longer finds a
                // node for it after filtering, the root becomes the selection.
                SelectRootNode();
            }
        }

        /// <summary>
        /// Every tree update in this class calls this first so the CachedChildrenProvider does not
        /// return children read before the change; childrenProvider stays null until InitTree has
        /// run.
        /// </summary>
        private void BeforeTreeUpdate()
        {
            childrenProvider.ClearCache();
        }

        /// <summary>
        /// Makes the first top-level node active, selected and focused, then runs the same refresh
        /// used for structural changes with the root as the changed object, which expands and
        /// single-selects it. Returns without action when the tree has no nodes.
        /// </summary>
        private void SelectRootNode()
        {
            if (this.deviceTree == null || this.deviceTree.Nodes == null || this.deviceTree.Nodes.Count == 0)
            {
                return;
            }

            this.deviceTree.ActiveNode = this.deviceTree.Nodes[0];
            this.deviceTree.Nodes[0].Selected = true;
            // Label editing on the root is started and immediately ended with EndEdit(true).
            this.deviceTree.Nodes[0].BeginEdit();
            this.deviceTree.Nodes[0].EndEdit(true);

            this.deviceTree.Focus();
            // NodeInSubTreeCreatedOrDeleted makes the refresh demand exactly one changed object,
            // which Root provides.
            this.MenuProviderFactory_SubsetNeedUpdate(StructureChangeMode.NodeInSubTreeCreatedOrDeleted, DeviceTree.DeviceTree.Root);
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            // Creates the rename, remove and refresh handlers that RegisterMenuProvider,
            // DeRegisterMenuProvider and the toolbar buttons use. The help providers added below
            // are not removed by DeRegisterMenuProvider and stay registered for the page's
            // lifetime.
            base.OnLoad(e);

            this.menuProvider = MenuProviderFactory.MenuProvider;
            this.renameHandler = new RenameProvider(this.deviceTreeController, treeNodeEditingForPowerViewer);
            this.removeHandler = new RemoveProvider(this.deviceTreeController, treeNodeEditingForPowerViewer, isPowerViewerConfiguration, snmpTrapConfigurationProvider);
            // After a removal, OnRemoveHandlerAfterRemove fixes the selection and mirrored VRM
            // data.
            this.removeHandler.AfterRemove += this.OnRemoveHandlerAfterRemove;
            this.refreshStateHandler = new RefreshStateProvider(this.deviceTreeController, this.ObjectBroker, treeNodeEditingForPowerViewer, deviceStatePinger, serviceStatePinger);
            // Ping start and end disable and re-enable the Refresh All States button, so a refresh
            // cannot be started while one runs.
            this.refreshStateHandler.PingStarted += this.OnRefreshStateStarted;
            this.refreshStateHandler.PingFinished += this.OnRefreshStateFinished;
            
            if (!isPowerViewerConfiguration)
            {
                // The capabilities updater is built on the refresh state handler and is started
                // and stopped with page activation; it stays null in the PowerViewer
                // configuration, so later uses check for null.
                this.capabilitiesUpdater = capabilitiesUpdaterFactory.CreateDeviceCapabilitiesUpdater(refreshStateHandler);
            }
            //Help must be set for all types of editors, otherwise the Help button on the toolbar is invisible while this editor is selected.
            this.menuProvider.Add(typeof(DeviceDataObject), new HelpProvider(treeNodeEditingForPowerViewer));
            this.menuProvider.Add(typeof(VcsVrmEncoderWrapper), new HelpProvider(treeNodeEditingForPowerViewer));
            this.menuProvider.Add(typeof(VcsVrmCameraWrapper), new HelpProvider(treeNodeEditingForPowerViewer));

            AddToolbarButtons();
        }

        /// <summary>
        /// Handles PingStarted; refreshButton stays null until AddToolbarButtons has run.
        /// </summary>
        private void OnRefreshStateStarted(object sender, EventArgs e)
        {
            if (refreshButton != null)
            {
                refreshButton.Enabled = false;
            }
        }

        private void OnRefreshStateFinished(object sender, EventArgs e)
        {
            if (refreshButton != null)
            {
                refreshButton.Enabled = true;
            }
        }

        /// <summary>
        /// Fills only an empty event definition, with the default that EventDefinitionProvider
        /// finds for the encoder's manufacturer and model; an existing one is kept.
        /// </summary>
        private void AssignDefaultEventDefinition(OnvifEncoderDataObject encoderDo)
        {
            if (encoderDo.EventDefinition == null)
            {
                encoderDo.EventDefinition = new EventDefinitionProvider(ObjectBroker).FindDefaultEventDefinition(encoderDo.Manufacturer, encoderDo.Model);
            }
        }

        /// <summary>
        /// Initializes the tree and starts the idle pinger
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Tree providers are installed only once the handle exists, and the idle pinger
            // registered as IdlePinger is started only after InitTree has built the tree.
            base.OnHandleCreated(e);
            this.InitTree();

            ServiceProvider.GetObject<IIdlePinger>("IdlePinger").StartPing();
        }

        /// <summary>
        /// Runs after the remove handler deletes an object. When the removed object was a
        /// VidosNvrDataObject and none is left in the broker, the root is selected; when it was a
        /// VRM pool, the mirrored VRM data is refreshed.
        /// </summary>
        private void OnRemoveHandlerAfterRemove(DataObject dataObject)
        {
            // Check if VrmDataObject had been removed also
            if (dataObject is VidosNvrDataObject &&
                !ObjectBroker[typeof(VidosNvrDataObject)].Exists())
            {
                //Entire VRM was removed -> VRM-Root has been selected
                SelectRootNode();
            }

            UpdateMirroredVrm(dataObject);
        }

        /// <summary>
        /// Called by the caption consumer after a rename. A renamed pool updates its VRM's mirrored
        /// copy, and an editor that implements INotifiableDeviceEditor is told which object
        /// changed.
        /// </summary>
        private void OnAfterRenameDevice(object tag)
        {
            this.UpdateMirroredVrm(tag);
            var deviceEditor = this.deviceEditor as INotifiableDeviceEditor;
            if (deviceEditor != null)
            {
                deviceEditor.DeviceChanged(tag);
            }
        }

        /// <summary>
        /// Only VrmPoolDataObject tags whose ParentVrm is a VrmDataObject have an effect: the
        /// mirrored VRM is updated and the VRM's subtree is redrawn. Any other tag is ignored.
        /// </summary>
        private void UpdateMirroredVrm(object tag)
        {
            var vrmPool = tag as VrmPoolDataObject;
            if (vrmPool != null)
            {
                var vrm = vrmPool.ParentVrm as VrmDataObject;
                if (vrm != null)
                {
                    this.mirroredVrmManager.UpdateMirroredVrm(vrm);
                    this.deviceTreeController.UpdateRecursive(vrm);
                }
            }
        }

        /// <summary>
        /// Shows the NVR manager dialog.
        /// </summary>
        public void ShowNVRManager()
        {
            // Shown modally, so the call returns only when the dialog closes.
            var dlgNVR = new NVRManager();
            dlgNVR.ShowDialog();
        }

        /// <summary>
        /// Opens the IP device password dialog in Password mode for the current object broker, then
        /// clears the cache and rebuilds the tree. A loaded editor is reloaded with the tags of the
        /// nodes still selected.
        /// </summary>
        private void ShowIpDevicePasswordConfigDialog()
        {
            IIpConfigDialog dialog = ipConfigDialogFactory.Create(ObjectBroker, VcsConfigDialogMode.Password);
            dialog.ShowDialog();

            //Dialog could remove some objects
            //Restore the TreeView
            BeforeTreeUpdate();
            this.deviceTreeController.Update();

            if (this.deviceEditor != null)
            {
                this.LoadDeviceEditor(ExtractTags(this.deviceTree.SelectedNodes));
            }
        }

        /// <summary>
        /// Adds context menu providers per type; one type can get several, for example
        /// EncoderDeviceDataObject gets both the change-pool and the replace-VRM-device menu.
        /// OnActivate and OnReActivate call DeRegisterMenuProvider right before this, so no
        /// provider is added twice.
        /// </summary>
        private void RegisterMenuProvider()
        {
            this.menuProvider.Add(typeof(IPingable), this.refreshStateHandler);
            this.menuProvider.Add(typeof(EncoderDeviceDataObject), this.changePoolMenu);
            this.menuProvider.Add(typeof(VcsVrmEncoderWrapper), this.changePoolMenu);
            this.menuProvider.Add(typeof(StreamingGatewayDataObject), this.changePoolMenu);
            this.menuProvider.Add(typeof(VrmStorage), this.changePoolMenu);
            this.menuProvider.Add(typeof(EncoderDeviceDataObject), this.replaceVrmDeviceMenu);
            this.menuProvider.Add(typeof(VcsVrmEncoderWrapper), this.replaceVrmDeviceMenu);
            this.menuProvider.Add(typeof(DeviceDataObject), this.renameHandler, this.removeHandler);
            this.menuProvider.Add(typeof(VcsVrmEncoderWrapper), this.renameHandler, this.removeHandler);
            this.menuProvider.Add(typeof(VcsVrmCameraWrapper), this.renameHandler, this.removeHandler);
        }

        /// <summary>
        /// Removes by provider instance, undoing every entry RegisterMenuProvider made regardless
        /// of type; the help providers from OnLoad are not in this list.
        /// </summary>
        private void DeRegisterMenuProvider()
        {
            this.menuProvider.RemoveProvider(this.refreshStateHandler);
            this.menuProvider.RemoveProvider(this.changePoolMenu);
            this.menuProvider.RemoveProvider(this.replaceVrmDeviceMenu);
            this.menuProvider.RemoveProvider(this.renameHandler);
            this.menuProvider.RemoveProvider(this.removeHandler);
        }

        /// <summary>
        /// Initializes the tree.
        /// </summary>
        private void InitTree()
        {
            // The visibility provider reads children through the same cache as the controller, so
            // both see the same snapshot until BeforeTreeUpdate clears it.
            this.childrenProvider = new CachedChildrenProvider(new DeviceTreeChildrenProvider(this.ObjectBroker));
            this.visibilityProvider = new DeviceTreeFilterVisibilityProvider(new DeviceTreeVisibilityProvider(), this.childrenProvider);

            this.deviceTreeController.ChildrenProvider = this.childrenProvider;
            this.deviceTreeController.VisibilityProvider = this.visibilityProvider;
            this.deviceTreeController.CaptionProvider = new DeviceTreeCaptionProvider();
            // Captions of filtered nodes get a suffix computed from the visibility provider.
            this.deviceTreeController.CaptionSuffixProvider = new FilterCaptionSuffixProvider(this.visibilityProvider);

            this.deviceTreeController.ImageProvider = new DeviceTreeOverlayProvider(true, isPowerViewerConfiguration);
            // The menu provider is decorated for the device tree area, the area the tree control
            // was assigned in the constructor.
            this.deviceTreeController.MenuProvider = AreaServiceAccessor.Decorate(AreasEnum.DeviceTreeArea, MenuProviderFactory.MenuProvider);

            this.deviceTreeController.LabelEditValidationProvider = new DeviceTreeValidationProvider();
            var deviceTreeCaptionConsumer = new DeviceTreeCaptionConsumer(this.deviceTreeController);
            deviceTreeCaptionConsumer.AfterRename += this.OnAfterRenameDevice;
            // The rename consumer is wrapped by VcsCaptionConsumer; OnAfterRenameDevice listens on
            // the inner consumer's AfterRename.
            this.deviceTreeController.CaptionConsumer = new VcsCaptionConsumer(deviceTreeCaptionConsumer);
            this.deviceTreeController.AllowLabelEditProvider = new DeviceTreeAllowLabelEditProvider(true, treeNodeEditingForPowerViewer);

            // Drag over and drop controllers work on the UltraTree behind the controller's
            // GuiTree.
            this.deviceTreeDragOver = new UltraTreeDragOverController((UltraTree)this.deviceTreeController.GuiTree.RealTree);
            this.deviceTreeDragOver.DragOverProvider = new DeviceTreeDragOverProvider();

            this.deviceTreeDradDrop = new UltraTreeDragDropController((UltraTree)this.deviceTreeController.GuiTree.RealTree);
            this.deviceTreeDradDrop.DragDropProvider = new DeviceTreeDragDropProvider(this.deviceTreeController);

            // Adding the root builds the nodes from DeviceTree.Root through the providers set
            // above, so those have to be assigned before this call.
            this.deviceTreeController.AddRoot(DeviceTree.DeviceTree.Root);

            // The first top-level node is expanded and selected only when the root produced any
            // node.
            if (this.deviceTreeController.GuiTree.Nodes.Count > 0)
            {
                this.deviceTreeController.GuiTree.Nodes[0].Expanded = true;
                this.deviceTreeController.GuiTree.Nodes[0].Selected = true;
            }
        }

        /// <summary>
        /// AddToolbarButtons
        /// </summary>
        private void AddToolbarButtons()
        {

            // Remove starts a toolbar group, reacts to the Delete key and stays disabled until
            // HandleRenameRemoveLogic enables it for a selection.
            this.removeButton = this.AddToolbarButton(Resources.GetString("IDS_REMOVE"), Resources.Delete_24, this.removeHandler.OnRemove, AreasEnum.DeviceTreeArea);
            this.removeButton.IsFirstInGroup = true;
            this.removeButton.Enabled = false;
            this.removeButton.Shortcut = Shortcut.Del;

            this.renameButton = this.AddToolbarButton(Resources.GetString("IDS_RENAME"), Resources.Rename_24, this.renameHandler.OnRename, AreasEnum.DeviceTreeArea);
            this.renameButton.Enabled = false;

            // Refresh All States is only disabled while a ping runs, through OnRefreshStateStarted
            // and OnRefreshStateFinished.
            this.refreshButton = this.AddToolbarButton(Resources.GetString("IDS_REFRESH_ALL_STATES"), Resources.RefreshState_24, this.refreshStateHandler.OnRefreshAllStates, AreasEnum.DeviceTreeArea);

            if (!isPowerViewerConfiguration)
            {
                // The NVR manager button appears only when the command line argument
                // NvrSupportEnabled is true; a missing argument counts as false.
                bool isNvrSupportEnabled = Utilities.CommandLine.GetArgumentAsBool("NvrSupportEnabled", false);
                if (isNvrSupportEnabled)
                {
                    var nvrmanagerTool = this.AddToolbarButton(Resources.GetString("IDS_NVR_MANAGER"), Resources.ServerFailover_24, OnNVRManager, AreasEnum.DeviceTreeArea, new ToolStyle(DisplayStyle.Image));
                    nvrmanagerTool.IsFirstInGroup = true;
                }

                Tool ipDevPassTool = this.AddToolbarButton(Resources.GetString("IDS_IP_DEVICE_PASSWORD_CONFIG"), Resources.IPDeviceConfiguration_24, OnIpDevicePasswordConfig, AreasEnum.IpPasswordArea, new ToolStyle(DisplayStyle.Image));
                // The IP device password button starts its own group only when the NVR manager
                // button is absent, so exactly one of the two begins the group.
                if (!isNvrSupportEnabled)
                {
                    ipDevPassTool.IsFirstInGroup = true;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Besides the designer components, the capabilities updater is stopped and released
            // when the page is disposed.
            if (disposing)
            {
                // To release references to events
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.capabilitiesUpdater != null)
                {
                    this.capabilitiesUpdater.StopActivity();
                    this.capabilitiesUpdater = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The event handler for the merged AfterSelect of the device tree
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The SelectEventArgs.</param>
        private void OnDeviceTreeAfterSelect(object sender, SelectEventArgs e)
        {
            // Returns early when nothing is selected, or when Equals reports the first new node's
            // tag path equal to the stored one and the selection count is unchanged. Otherwise it
            // stores the new path and count, updates Remove and Rename, and either clears the
            // properties panel when ShouldShowDeviceEditor rejects the tags or swaps in the editor
            // for the first node's type. The context menu is shown at the end on both paths.
            if (e.NewSelections.Count == 0)
            {
                return;
            }

            UltraTreeNode newNode = e.NewSelections[0];
            object[] currentSelectedTagPath = newNode.GetTagPath();
            if (currentSelectedTagPath.Equals(this.previousSelectedTagPath) && e.NewSelections.Count == this.previousSelectionCount)
            {
                return;
            }

            this.previousSelectedTagPath = currentSelectedTagPath;
            this.previousSelectionCount = e.NewSelections.Count;

            IEnumerable<UltraTreeNode> nodes = e.NewSelections.Cast<UltraTreeNode>().ToList();
            // Count was checked above, so the tag list passed here has a first element.
            this.HandleRenameRemoveLogic(nodes.Select(n => n.Tag));

            object[] tags = ExtractTags(e.NewSelections);
            // On this path deviceEditor keeps its value; only the previous editor is unloaded and
            // forgotten.
            if (!this.treeNodeEditingForPowerViewer.ShouldShowDeviceEditor(tags))
            {
                // unload the previous editor to make sure it would not lock anything in the PowerViewerConfig
                if (this.previousDeviceEditor != null)
                {
                    this.UnloadPreviousEditor();
                    this.previousDeviceEditor = null;
                }

                // clear the editor panel to not show the previously shown editor
                this.panelProperties.Controls.Clear();

                this.ShowDeviceTreeControllerContextMenu();
                return;
            }

            this.previousDeviceEditor = this.deviceEditor;
            // The editor is chosen from the first selected node's type alone but is activated with
            // the tags of all selected nodes.
            this.deviceEditor = EditorProviderFactory.Instance.Editor(newNode.Tag.GetType());

            if (this.previousDeviceEditor != null)
            {
                // UnloadPreviousEditor compares previousDeviceEditor with the new deviceEditor, so
                // both are assigned before it runs.
                this.UnloadPreviousEditor();
            }

            this.panelProperties.Controls.Clear();
            if (this.deviceEditor != null)
            {
                this.LoadDeviceEditor(tags);
            }

            this.ShowDeviceTreeControllerContextMenu();
        }

        private void ShowDeviceTreeControllerContextMenu()
        {
            //Pause/Resume the Cursor otherwise it can cause errors
            //on the background thread when showing Signon/Config dialog.
            AutomaticCursor.Instance.Pause();
            this.deviceTreeController.ShowContextMenu();
            AutomaticCursor.Instance.Resume();
        }

        /// <summary>
        /// Called by the idle pinger and by DeviceTree node state changes, possibly off the UI
        /// thread. Before the handle exists the change is dropped; off the UI thread the call is
        /// re-posted with BeginInvoke and handled there. On the UI thread it checks VRM and VSG
        /// versions for the changed object and redraws its node with selection adjustment off, then
        /// restores the earlier AdjustSelection value.
        /// </summary>
        private void OnDeviceConnectionChange(DataObject changed)
        {
            if (!this.IsHandleCreated)
            {
                // if the handle is not yet created, we cannot use BeginInvoke
                return;
            }

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<DataObject>(this.OnDeviceConnectionChange), changed);
                return;
            }

            bool oldAdjustSelection = this.deviceTreeController.AdjustSelection;

            // When changing items of the tree controller, the selection should not be changed.
            // Otherwise the control could get unresponsive. The config tree must not change its selection when
            // updating the states.
            this.deviceTreeController.AdjustSelection = false;
            this.VerifyVrmVersion(changed);
            this.VerifyVsgVersion(changed);
            this.deviceTreeController.UpdateLocal(changed);
            this.deviceTreeController.AdjustSelection = oldAdjustSelection; 
        }

        /// <summary>
        /// Acts only on a BaseVrmDataObject that has authenticated. HasWrongVersion is the negated
        /// result of IsVrmVersionValid; when the checker reports the version as undetermined, the
        /// flag is cleared and authentication is set back to Unknown, so no version error shows.
        /// </summary>
        private void VerifyVrmVersion(DataObject changed)
        {
            var bvdo = changed as BaseVrmDataObject;
            if (bvdo == null)
            {
                return;
            }

            //Only do online version test if the authentication was successful
            if (bvdo.CanAuthenticate == AuthenticationState.Authenticated)
            {
                //Check version after successful authentication
                //If the version check cannot determine the version (can happen for old CPPlus), don't show an error
                bool versionUndetermined;
                bvdo.HasWrongVersion = !vrmVersionChecker.IsVrmVersionValid(bvdo, out versionUndetermined);
                if (versionUndetermined)
                {
                    bvdo.HasWrongVersion = false;
                    bvdo.CanAuthenticate = AuthenticationState.Unknown;
                }
            }
        }

        /// <summary>
        /// Acts only on an authenticated VcsStreamingGatewayDataObject. The connection string is
        /// parsed as a Url, and one ConnectionArg with its protocol, network address and the
        /// gateway password is checked with VsgConnectionTimeoutMsec as timeout. A determined
        /// result marks a wrong version only when Item1 is WrongSoftwareVersion; an undetermined
        /// one clears the flag and resets authentication to Unknown.
        /// </summary>
        private void VerifyVsgVersion(DataObject changed)
        {
            var vsgdo = changed as VcsStreamingGatewayDataObject;
            if (vsgdo == null)
            {
                return;
            }

            //Only do online version test if the authentication was successful
            if (vsgdo.CanAuthenticate == AuthenticationState.Authenticated)
            {
                //Check version after successful authentication
                var url = new Url(vsgdo.ConnectionString);
                var connectionArgs = new[]
                {
                    new ConnectionArg(url.Protocol, url.NetworkAddress, vsgdo.Password)
                };
                var versionCheckResult = vsgVersionChecker.Check(connectionArgs, VsgConnectionTimeoutMsec, out var versionUndetermined);

                if (!versionUndetermined)
                {
                    vsgdo.HasWrongVersion = versionCheckResult.Item1 == CheckSoftwareVersionResultEnum.WrongSoftwareVersion;
                }
                else
                {
                    vsgdo.HasWrongVersion = false;
                    vsgdo.CanAuthenticate = AuthenticationState.Unknown;
                }
            }
        }

        /// <summary>
        /// Raised by the VCS device factory. The work is always posted with BeginInvoke, even when
        /// already on the UI thread, and is dropped when the page has no handle or is disposed.
        /// </summary>
        private void OnDeviceCreated(DeviceDataObject device)
        {
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                // without a live handle, BeginInvoke cannot be used
                return;
            }

            this.BeginInvoke(new Action<DeviceDataObject>(this.OnDeviceCreatedAsynchronously), device);
        }

        /// <summary>
        /// Only devices implementing IVcsDevice get their state refreshed, each passed as a
        /// one-element array.
        /// </summary>
        private void OnDeviceCreatedAsynchronously(DeviceDataObject device)
        {
            var vcsDevice = device as IVcsDevice;

            if (vcsDevice != null)
            {
                this.refreshStateHandler.RefreshState(new[] { vcsDevice });
            }
        }

        /// <summary>
        /// Gives a filterable editor the filter box recent list and puts its filter control in the
        /// filter box. It then activates the editor with all selected tags under a wait cursor,
        /// applies the stored appearance and docks the editor control into the panel as the device
        /// statistics area. The old cursor is restored in finally, even when activation throws.
        /// Both callers check that deviceEditor is not null first.
        /// </summary>
        private void LoadDeviceEditor(object[] tags)
        {
            Logger.InfoFormat("IDeviceEditor: {0}", this.deviceEditor);
            var filterable = this.deviceEditor as IFilterableDeviceEditor;
            if (filterable != null)
            {
                filterable.RecentList = this.FilterTextBox.RecentList;
                this.SetFilterTextBoxToolControl(filterable.FilterControl);
            }

            Cursor oldCursor = this.ParentForm.Cursor;

            this.ParentForm.Cursor = Cursors.WaitCursor;
            try
            {
                this.deviceEditor.OnActivate(tags);

                if (this.appearance != null)
                {
                    this.deviceEditor.OnAppearanceChanged(this.appearance);
                }

                Control editor = this.deviceEditor.Editor;
                AreaServiceAccessor.SetArea(AreasEnum.DeviceStatisticsArea, editor);
                this.panelProperties.Controls.Add(editor);
                editor.Dock = DockStyle.Fill;
            }
            finally
            {
                this.ParentForm.Cursor = oldCursor;
            }
        }

        /// <summary>
        /// When the previous editor is filterable and differs from the new one, its recent filter
        /// entries are merged into the filter box list, and the filter box control is reset unless
        /// the new editor is filterable too. A previous editor implementing
        /// INeedsUnloadDeviceEditor gets StopAction unless it is also the new editor.
        /// </summary>
        private void UnloadPreviousEditor()
        {
            Logger.InfoFormat("previous IDeviceEditor: {0}; [IDeviceEditor: {1}]", this.previousDeviceEditor, this.deviceEditor);
            var previous = this.previousDeviceEditor as IFilterableDeviceEditor;
            if (previous != null && this.deviceEditor != previous)
            {
                UpdateFilterTextBoxRecentList(this.FilterTextBox.RecentList, previous, this.FilterTextBox.MaxRecentEntries);
                if (!(this.deviceEditor is IFilterableDeviceEditor))
                {
                    this.ResetFilterTextBoxControl();
                }
            }

            var needsUnloadItem = this.previousDeviceEditor as INeedsUnloadDeviceEditor;
            if (needsUnloadItem != null && this.deviceEditor != needsUnloadItem)
            {
                needsUnloadItem.StopAction();
            }
        }

        /// <summary>
        /// Decides Remove and Rename availability from the first selected tag; the sequence must
        /// not be empty because First throws on an empty array. A wrapper is unwrapped to its
        /// DataObject for the type checks, but the handlers still receive the original tags.
        /// Virtual inputs devices, the intrusion panel root, the multisite servers root, tags
        /// without a DataObject and objects the broker reports as removed disable both buttons.
        /// </summary>
        private void HandleRenameRemoveLogic(IEnumerable<object> taggedObjects)
        {
            var tags = taggedObjects.ToArray();
            //If changing this here, maybe the TreeHelper class also needs to be changed
            object firstChangedObject = tags.First();
            var activeNodeDo = firstChangedObject as DataObject;
            if (activeNodeDo == null)
            {
                var wrapperObj = firstChangedObject as IWrapperObject;
                if (wrapperObj != null)
                {
                    activeNodeDo = wrapperObj.WrappedObject as DataObject;
                }
            }
            
            if (activeNodeDo is VirtualInputsDeviceDataObject)
            {
                this.removeButton.Enabled = false;
                this.renameButton.Enabled = false;
                return;
            }

            if (activeNodeDo is IntrusionPanelDevicesRootDataObject)
            {
                this.removeButton.Enabled = false;
                this.renameButton.Enabled = false;
                return;
            }

            if (activeNodeDo is MultisiteServersRootDataObject)
            {
                this.removeButton.Enabled = false;
                this.renameButton.Enabled = false;
                return;
            }

            if (activeNodeDo == null || this.ObjectBroker.IsRemoved(activeNodeDo))
            {
                this.removeButton.Enabled = false;
                this.renameButton.Enabled = false;
                return;
            }

            // Remove needs the remove handler's approval for the whole selection plus the
            // PowerViewer edit provider's consent for the first tag; Rename needs both checks for
            // the first tag only.
            this.removeButton.Enabled = this.removeHandler.IsEnabledFor(firstChangedObject, tags) && this.treeNodeEditingForPowerViewer.CanBeDeleted(firstChangedObject);
            this.renameButton.Enabled = this.renameHandler.IsEnabledFor(firstChangedObject) && this.treeNodeEditingForPowerViewer.CanBeRenamed(firstChangedObject);
        }

        /// <summary>
        /// Depth-first search from root through the controller's children provider, comparing by
        /// reference. It returns the direct parent of tag, or null when tag is not below root, and
        /// fills collection with the ancestors below root from the top down. Example: for R &gt; A
        /// &gt; B &gt; T the call returns B and collection becomes [A, B].
        /// </summary>
        private object FindParents(object root, object tag, List<object> collection)
        {
            foreach (var child in this.deviceTreeController.ChildrenProvider.Children(root))
            {
                if (child == tag)
                {
                    return root;
                }

                var parent = this.FindParents(child, tag, collection);
                if (parent != null)
                {
                    collection.Insert(0, child);
                    return parent;
                }
            }

            return null;
        }

        #region menu provider

        /// <summary>
        /// Handles the menu provider factory's notice that a menu action changed objects. It
        /// refreshes the DiBos warning, clears the cache and redraws the subtrees of the changed
        /// objects. For a created or deleted node it expands to and selects that single object;
        /// otherwise it reactivates each changed object's editor with that object. Exceptions are
        /// logged and rethrown.
        /// </summary>
        private void MenuProviderFactory_SubsetNeedUpdate(StructureChangeMode structureChangeMode, params object[] changedObjects)
        {
            DiBosServerDeviceDataObject.UpdateDibosWarning(ObjectBroker);

            // causes tooltip to get recreated... if you are hit by the exception:
            // http://help.infragistics.com/Help/NetAdvantage/WinForms/2013.2/CLR4.0/html/WinTools_WindowRelatedExceptions.html
            try
            {
                this.BeforeTreeUpdate();
                this.deviceTreeController.UpdateRecursive(changedObjects);
                if (structureChangeMode == StructureChangeMode.NodeInSubTreeCreatedOrDeleted)
                {
                    // Selection needs exactly one target; any other count throws here and is
                    // logged and rethrown by the catch below.
                    if (changedObjects.Length != 1)
                    {
                        throw new ArgumentException("Single changed object required for selection", "changedObjects");
                    }

                    // When Expand returns null for the object, its ancestors below the top node's
                    // tag are collected with FindParents and expanded top-down before the object
                    // is selected. Only the subtree of the current top node is searched.
                    if (this.deviceTreeController.Expand(changedObjects[0]) == null)
                    {
                        var collection = new List<object>();
                        this.FindParents(this.deviceTreeController.GuiTree.TopNode.Tag, changedObjects[0], collection);
                        collection.ForEach(p => this.deviceTreeController.Expand(p));
                    }

                    this.deviceTreeController.SelectSingleNode(changedObjects[0]);
                }
                else
                {
                    foreach (var changedObject in changedObjects)
                    {
                        IDeviceEditor deviceEditing = EditorProviderFactory.Instance.Editor(changedObject.GetType());

                        var INetworkDeviceChangeObject = changedObject as INetworkDevice;
                        // The address comparison needs both the changed object and the active
                        // node's tag to be INetworkDevice.
                        var INetworkDeviceActiveNode = this.deviceTree.ActiveNode.Tag as INetworkDevice;
                        if (INetworkDeviceChangeObject != null && INetworkDeviceActiveNode != null
                            && INetworkDeviceChangeObject.NetworkAddress != INetworkDeviceActiveNode.NetworkAddress)
                        {
                            // Returning here ends the whole loop, so changed objects after this
                            // one are not reactivated either.
                            if (deviceEditing is VcsConfigManagerEditor)
                            {
                                // network address change is in progress
                                // next changedObject is a VCSVRMDO, its an already outdated VCS VrmDataObject so return here
                                return;
                            }
                        }

                        if (deviceEditing != null)
                        {
                            deviceEditing.OnActivate(new List<object> { changedObject });
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception while updating tree", exception);
                throw;
            }
        }
        #endregion

        private void OnNVRManager(object sender, EventArgs e)
        {
            ShowNVRManager();
        }

        private void OnIpDevicePasswordConfig(object sender, EventArgs e)
        {
            // Pending view model changes are accepted before the password dialog opens; the dialog
            // method rebuilds the tree when it closes.
            AcceptChangesOfViewModels();
            ShowIpDevicePasswordConfigDialog();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Override deviceTree_Override = new Override();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceTreeConfigurationPage));
            this.deviceTree = new UltraTree();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelProperties = new Panel();
            this.ConfigurationControl_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deviceTree)).BeginInit();
            this.SuspendLayout();
            // 
            // ConfigurationControl_Fill_Panel
            // 
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.panelProperties);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.splitter);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.deviceTree);
            resources.ApplyResources(this.ConfigurationControl_Fill_Panel, "ConfigurationControl_Fill_Panel");
            // 
            // deviceTree
            // 
            this.deviceTree.AllowDrop = true;
            resources.ApplyResources(this.deviceTree, "deviceTree");
            this.deviceTree.HideSelection = false;
            this.deviceTree.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.deviceTree.Name = "deviceTree";
            deviceTree_Override.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
            deviceTree_Override.SelectionType = SelectType.Single;
            deviceTree_Override.TipStyleNode = TipStyleNode.Hide;
            this.deviceTree.Override = deviceTree_Override;
            this.deviceTree.RightImagesSize = new System.Drawing.Size(24, 24);
            this.deviceTree.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.OnDeviceTreeBeforeSelect);
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            this.splitter.Name = "splitter";
            this.splitter.TabStop = false;
            // 
            // panelProperties
            // 
            resources.ApplyResources(this.panelProperties, "panelProperties");
            this.panelProperties.Name = "panelProperties";
            // 
            // DeviceTreeConfigurationPage
            // 
            this.Name = "DeviceTreeConfigurationPage";
            this.ConfigurationControl_Fill_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.deviceTree)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns the ActiveBitmap which represents the global button
        /// </summary>
        protected override Bitmap ActiveBitmap
        {
            get
            {
                return Resources.MainDeviceTree_40;
            }
        }

        /// <summary>
        /// Returns the InactiveBitmap which represents the global button
        /// </summary>
        protected override Bitmap InactiveBitmap
        {
            get
            {
                return Resources.MainDeviceTree_40_i;
            }
        }

        /// <summary>
        /// Returns the Title which represents the global button
        /// </summary>
        protected override string Title
        {
            get
            {
                return Resources.GetString("IDS_DEV_TREE");
            }
        }

        /// <summary>
        /// Returns a fixed help id while scanNetworkDlgOpened is set, otherwise the loaded editor's
        /// help id, and a second fixed id for the page itself when no editor is loaded.
        /// </summary>
        protected override Guid HelpId
        {
            get
            {
                if (this.scanNetworkDlgOpened)
                {
                    return new Guid("{4BEFE2F2-1773-4165-BF6A-F72235524A49}");
                }

                if (this.deviceEditor != null)
                {
                    return this.deviceEditor.HelpId;
                }

                return new Guid("{34843C2F-BDB4-40a2-A787-197872220123}");
            }
        }

        /// <summary>
        /// Keeps the appearance for editors loaded later, forwards it to every editor through the
        /// factory and colours the splitter with the ConfigClientSplitterColor entry.
        /// </summary>
        protected override void OnAppearanceChanged(Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            this.appearance = appearance;
            EditorProviderFactory.Instance.AppearanceChange(appearance);
            this.splitter.BackColor = appearance["ConfigClientSplitterColor"];
        }

        /// <summary>
        /// OnAccept
        /// </summary>
        protected override void OnAccept()
        {
            // Saves in a fixed order. The current editor accepts first, and a failed accept aborts
            // everything. Then view models and all editors accept, and mirrored VRMs, recording
            // settings, event and alarm settings and port mappings are regenerated from the
            // broker. The page is then deactivated; only when the server is available is the
            // repository submitted, marked clean and the page reactivated, otherwise it stays
            // deactivated. The unmapped device warning shows its count in both cases.
            if (this.deviceEditor != null && this.deviceEditor.OnAccept() == EditorActionResult.ActionFailed)
            {
                return;
            }

            this.AcceptChangesOfViewModels();

            Logger.InfoFormat("OnAccept");
            EditorProviderFactory.Instance.AcceptChanges();
            this.mirroredVrmManager.UpdateAllMirroredVrms();

            // update recording settings TOKENS as soon as the configuration has been saved
            RecordingSettingsPackage.GenerateRecordingSettings(ObjectBroker);
            EventAndAlarmUpdater.UpdateEventAndAlarmSettings(ObjectBroker);

            portMappingManager.UpdatePortMappings();
            
            OnDeActivate();
            if (IsServerAvailable())
            {
                this.SubmitRepository();
                this.SetRepositoryClean();
                // Passing this page as lastActiveConfig skips the size checker and filter reset
                // block in OnActivate.
                OnActivate(this);
            }

            if (portMappingManager.UnmappedDevices.Count > 0)
            {
                MessageBox.Show(string.Format(Resources.PortMappingUnmappedAdresses, portMappingManager.UnmappedDevices.Count), null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// OnCancel
        /// </summary>
        protected override void OnCancel()
        {
            Logger.InfoFormat("OnCancel");
            // Changes are discarded in the repository first, then in all editors, then in view
            // models.
            this.RejectRepository();

            EditorProviderFactory.Instance.RejectChanges();
            this.RejectChangesOfViewModels();

            //Reset the focus to top node.
            SelectRootNode();
        }

        /// <summary>
        /// OnActivate
        /// </summary>
        /// <param name="lastActiveConfig">last ConfigurationControl</param>
        protected override void OnActivate(ConfigurationControl lastActiveConfig)
        {
            // Runs each time the page becomes active. It refreshes the DiBos warning, re-registers
            // menu providers after removing them, starts the capabilities updater and attaches
            // selection and menu notifications. After a full tree rebuild it selects the root on
            // the first activation in the process or when no earlier selection is stored.
            // Otherwise it reselects the node found by the stored tag path.
            Logger.InfoFormat("OnActivate - lastActiveConfig: {0}", lastActiveConfig);
            DiBosServerDeviceDataObject.UpdateDibosWarning(ObjectBroker);

            this.DeRegisterMenuProvider();
            this.RegisterMenuProvider();
            if (this.capabilitiesUpdater != null)
            {
                this.capabilitiesUpdater.StartActivity();
            }

            // Reactivation by this page itself, as OnAccept does, skips enabling size warnings and
            // stopping the filterable editors.
            if (lastActiveConfig != this)
            {
                ServiceProvider.GetObject<IConfigSizeChecker>().EnableWarnings();
                foreach (IFilterableDeviceEditor filterableEditor in EditorProviderFactory.Instance.FilterableDeviceEditors)
                {
                    filterableEditor.StopFiltering();
                }
            }

            //avoid attaching this event twice on first activation
            if (!isFirstActivation)
            {
                this.eventMerger.AfterNodeSelect += this.OnDeviceTreeAfterSelect;
            }
            
            // OnDeActivate detaches this handler, so after a deactivation this attaches it exactly
            // once.
            MenuProviderFactory.SubsetNeedUpdate += this.MenuProviderFactory_SubsetNeedUpdate;

            this.BeforeTreeUpdate();
            this.deviceTreeController.Update();

            if (isFirstActivation)
            {
                SelectRootNode();
                isFirstActivation = false;
            }
            else
            {
                if (this.previousSelectedTagPath == null)
                {
                    SelectRootNode();
                    return;
                }

                var node = this.deviceTreeController.FindNode(this.previousSelectedTagPath);
                // The stored path is consumed here; when no node matches it, the selection stays
                // as the update left it.
                this.previousSelectedTagPath = null;

                if (node != null)
                {
                    //Otherwise configchanged event will not be raised
                    node.Selected = false;
                    node.Selected = true;
                }
            }
        }

        /// <summary>
        /// Copies the current editor's recent filter entries into the filter box (a non-filterable
        /// editor is passed as null and nothing is copied), then deactivates the editor, stops the
        /// capabilities updater and detaches what OnActivate attached.
        /// </summary>
        protected override void OnDeActivate()
        {
            Logger.InfoFormat("OnDeActivate - IDeviceEditor: {0}; [previous IDeviceEditor: {1}]", this.deviceEditor, this.previousDeviceEditor);

            if (this.deviceEditor != null)
            {
                UpdateFilterTextBoxRecentList(this.FilterTextBox.RecentList, this.deviceEditor as IFilterableDeviceEditor, this.FilterTextBox.MaxRecentEntries);
                this.deviceEditor.OnDeActivate();
            }

            this.capabilitiesUpdater?.StopActivity();
            this.DeRegisterMenuProvider();
            this.eventMerger.AfterNodeSelect -= this.OnDeviceTreeAfterSelect;
            MenuProviderFactory.SubsetNeedUpdate -= this.MenuProviderFactory_SubsetNeedUpdate;
        }

        /// <summary>
        /// Runs the locked device check and, only when that passes, the DiBos check; a No in either
        /// dialog keeps the page active. Each device list in the locked device dialog shows at most
        /// 10 names.
        /// </summary>
        protected override bool OnRequestDeActivate(bool applicationShutdown)
        {
            if (applicationShutdown && this.validationResultAlreadyCalculated)
            {
                return true;
            }

            //After the first dialogue is displayed to user they might press "cancel".
            //This causes the on-close machinery of forms to work again - so no idea if application wants to be quit.
            const int encoderDisplayLimit = 10;
            const int decoderDisplayLimit = 10;

            bool valid = this.ValidateLockedDevices(encoderDisplayLimit, decoderDisplayLimit);
            valid = valid && this.ValidateDibosDevice();
            // The cached result becomes true only for a shutdown whose checks passed; any other
            // call clears it.
            this.validationResultAlreadyCalculated = applicationShutdown && valid;

            return valid;
        }
        
        /// <summary>
        /// Brings the page back without a full OnActivate. It reloads the editor for the first
        /// selected node's type with all selected tags, and re-adds menu providers and event
        /// handlers after removing them so each is attached once. It also clears the cached
        /// shutdown validation.
        /// </summary>
        public override void OnReActivate()
        {
            this.validationResultAlreadyCalculated = false;

            object[] tags = ExtractTags(this.deviceTree.SelectedNodes);
            if (tags.Length > 0)
            {
                this.deviceEditor = EditorProviderFactory.Instance.Editor(tags[0].GetType());
                this.deviceEditor?.OnActivate(tags);
            }

            Logger.InfoFormat("OnReActivate - IDeviceEditor: {0}", this.deviceEditor);
            this.DeRegisterMenuProvider();
            this.RegisterMenuProvider();

            this.eventMerger.AfterNodeSelect -= this.OnDeviceTreeAfterSelect;
            this.eventMerger.AfterNodeSelect += this.OnDeviceTreeAfterSelect;

            //Detach first so that the handler is never attached twice
            MenuProviderFactory.SubsetNeedUpdate -= this.MenuProviderFactory_SubsetNeedUpdate;
            MenuProviderFactory.SubsetNeedUpdate += this.MenuProviderFactory_SubsetNeedUpdate;
        }

        /// <summary>
        /// Stops a running action of the current editor when it implements
        /// INeedsUnloadDeviceEditor; the editor itself stays loaded.
        /// </summary>
        public override void LeaveControl()
        {
            var needsUnload = this.deviceEditor as INeedsUnloadDeviceEditor;
            if (needsUnload != null)
            {
                needsUnload.StopAction();
            }
        }

        /// <summary>
        /// Counts encoders and VideoSDK decoders by state and authentication, logs the totals, and
        /// asks whether to continue when newly found NotAuthenticated devices exist. A device whose
        /// State is not Ok is counted in the not-authenticated slot and skipped, as are
        /// Authenticated and Unknown devices in their own slots. Returns false only when the user
        /// answers No; an exception while scanning is logged and the dialog uses what was collected
        /// until then.
        /// </summary>
        private bool ValidateLockedDevices(int encoderDisplayLimit, int decoderDisplayLimit)
        {
            if (encoderDisplayLimit < 1)
            {
                throw new ArgumentOutOfRangeException("encoderDisplayLimit", "must be >= 1");
            }

            if (decoderDisplayLimit < 1)
            {
                throw new ArgumentOutOfRangeException("decoderDisplayLimit", "must be >= 1");
            }

            string exceedsAbs = Resources.IDS_DEVICE_DISPLAY_LIMIT_EXEEDED;
            var existLockedAndOrUnknownDevices = false;
            var encList = new StringBuilder();
            var decList = new StringBuilder();

            // These six counters feed only the log line below.
            var counterArray = new int[6];
            /*
             *  [0] - Ecd: Authenticated | counterAuth 
             *  [1] - Ecd: NotAuth | counterNoAuth 
             *  [2] - Ecd: Unknown | counterUnknown 
             *  [3] - Dec: Authenticated | counterDecAuth 
             *  [4] - Dec: NotAuth | counterDeDcNoAuth 
             *  [5] - Dec: Unknown | counterDecUnknown 
             */

            try
            {
                foreach (EncoderDeviceDataObject videoNetworkDeviceDataObject in this.ObjectBroker[typeof(EncoderDeviceDataObject)])
                {
                    if (videoNetworkDeviceDataObject.State != State.Ok)
                    {
                        counterArray[1]++;
                        continue;
                    }
                    switch (videoNetworkDeviceDataObject.CanAuthenticate)
                    {
                        case AuthenticationState.Authenticated:
                            counterArray[0]++;
                            continue;
                        case AuthenticationState.NotAuthenticated:
                            counterArray[1]++;
                            // break leaves just the switch, so NotAuthenticated devices go on to
                            // the listing code; the other cases continue with the next device.
                            break;
                        case AuthenticationState.Unknown:
                            counterArray[2]++;
                            continue;
                    }

                    var currentDeviceGuid = videoNetworkDeviceDataObject.Id;
                    // A device listed in an earlier check is not listed again and on its own does
                    // not bring up the dialog.
                    if (!this.protectedDevices.Contains(currentDeviceGuid))
                    {
                        this.protectedDevices.Add(currentDeviceGuid);
                        existLockedAndOrUnknownDevices = true;

                        if (encoderDisplayLimit > 0)
                        {
                            encList.Append(videoNetworkDeviceDataObject.DisplayName);
                            encList.AppendLine();
                        }
                        // The limit is decremented for every newly listed device, even past zero,
                        // so a negative value counts the names not shown. Example: a limit of 10
                        // with 12 new devices lists 10 names and leaves -2.
                        encoderDisplayLimit--;
                    }
                }

                if (encoderDisplayLimit < 0)
                {
                    // With the -2 example this appends "(2 " followed by the limit-exceeded text
                    // as the last line.
                    encList.Append("(" + Math.Abs(encoderDisplayLimit) + " " + exceedsAbs + ")");
                    encList.AppendLine();
                }

                
                // Same counting and listing for decoders, with slots 3 to 5 and
                // decoderDisplayLimit.
                foreach (VideoSDKDecoderDataObject vsdkEnc in this.ObjectBroker[typeof(VideoSDKDecoderDataObject)])
                {
                    if (vsdkEnc.State != State.Ok)
                    {
                        counterArray[4]++;
                        continue;
                    }

                    switch (vsdkEnc.CanAuthenticate)
                    {
                        case AuthenticationState.Authenticated:
                            counterArray[3]++;
                            continue;
                        case AuthenticationState.NotAuthenticated:
                            counterArray[4]++;
                            break;
                        case AuthenticationState.Unknown:
                            counterArray[5]++;
                            continue;
                    }

                    var currentDeviceGuid = vsdkEnc.Id;
                    if (!this.protectedDevices.Contains(currentDeviceGuid))
                    {
                        this.protectedDevices.Add(currentDeviceGuid);
                        existLockedAndOrUnknownDevices = true;
                        if (decoderDisplayLimit > 0)
                        {
                            decList.Append(vsdkEnc.DisplayName);
                            decList.AppendLine();
                        }

                        decoderDisplayLimit--;
                    }                 
                }

                if (decoderDisplayLimit < 0)
                {
                    decList.Append("(" + Math.Abs(decoderDisplayLimit) + " " + exceedsAbs + ")");
                    decList.AppendLine();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occured while detection of NotAuthenticated encoders/decoders", ex);
            }

            Logger.InfoFormat("VideoSDKEncoderDObj: All: {0}/Auth: {1}/NotAuth: {2}/Unknown: {3} VideoSDKDecoderDObj: All: {4}/Auth: {5}/NotAuth: {6}/Unknown: {7}", 
				counterArray[0] + counterArray[1] + counterArray[2], counterArray[0], counterArray[1], counterArray[2], 
				counterArray[3] + counterArray[4] + counterArray[5], counterArray[3], counterArray[4], counterArray[5]);

            if (existLockedAndOrUnknownDevices)
            {
                var message = Resources.IDS_HAS_LOCKED_DEVICES;
                var partEncoder = encList.ToString();
                var partDecoder = decList.ToString();
                message += "\n\n";
                // Each device list gets its header only when that list is non-empty.
                if (partEncoder.Length > 0)
                {
                    message += Resources.IDS_AFFECTED_ENCODERS;
                    message += "\n";
                    message += partEncoder;
                    message += "\n";
                }
                if (partDecoder.Length > 0)
                {
                    message += Resources.IDS_AFFECTED_DECODERS;
                    message += "\n";
                    message += partDecoder;
                }
                // Yes lets deactivation go on; No returns false and keeps the page.
                DialogResult result = MessageBox.ShowQuestionYesNo(message);
                if (result == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks at most once per page instance, because the flag is set before the dialog; even
        /// after No, a later request passes without asking. The warning state is recomputed from
        /// the broker before it is read.
        /// </summary>
        private bool ValidateDibosDevice()
        {
            if (this.dcomDibosWarned)
            {
                return true;
            }

            DiBosServerDeviceDataObject.UpdateDibosWarning(ObjectBroker);
            if (DiBosServerDeviceDataObject.DibosWarning == DibosStateEnum.DcomDibosWarning)
            {
                this.dcomDibosWarned = true;
                DialogResult result = MessageBox.ShowQuestionYesNo(Resources.Exceeds50DcomDibos);
                if (result == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cancels the tree selection change when the active editor fails to deactivate, so the
        /// user stays on that editor; an editor the factory does not report as activated is not
        /// asked.
        /// </summary>
        private void OnDeviceTreeBeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            if (this.deviceEditor != null && EditorProviderFactory.Instance.IsEditorActivated(this.deviceEditor))
            {
                EditorActionResult result = this.deviceEditor.OnDeActivate();
                if (result == EditorActionResult.ActionFailed)
                {
                    e.Cancel = true;
                    return;
                }
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Returns the non-null tags of the given nodes in collection order, so the result can be
        /// shorter than the selection or empty.
        /// </summary>
        private static object[] ExtractTags(SelectedNodesCollection selectedNodesCollection)
        {
            IList<object> tags = new List<object>();
            foreach (UltraTreeNode node in selectedNodesCollection)
            {
                if (node.Tag != null)
                {
                    tags.Add(node.Tag);
                }
            }

            return tags.ToArray();
        }

        /// <summary>
        /// Moves an editor's recent filter entries to the top of destList in the editor's order,
        /// removing duplicates, then trims from the end to maxRecentEntries. Example: destList [a,
        /// b, c], source [x, a], max 3: the reversed source is [a, x]; a moves to the top giving
        /// [a, b, c], x is inserted giving [x, a, b, c], then trimmed to [x, a, b]. A null editor
        /// leaves destList unchanged.
        /// </summary>
        private static void UpdateFilterTextBoxRecentList(IList<string> destList, IFilterableDeviceEditor sourceDeviceEditor, int maxRecentEntries)
        {
            if (sourceDeviceEditor != null)
            {
                List<string> sourceRecentList = new List<string>(sourceDeviceEditor.RecentList);
                sourceRecentList.Reverse();
                foreach (var item in sourceRecentList)
                {
                    //remove duplicates
                    destList.Remove(item);
                    //add new item to top of list
                    destList.Insert(0, item);
                }

                while (destList.Count > maxRecentEntries)
                {
                    destList.RemoveAt(destList.Count - 1);
                }
            }
        }

        /// <summary>
        /// Passes the end of configuration activation on to the current editor when it implements
        /// IActivationAwareDeviceEditor.
        /// </summary>
        public override void ConfigActivationFinished()
        {
            IActivationAwareDeviceEditor editor = deviceEditor as IActivationAwareDeviceEditor;
            if (editor != null)
            {
                editor.ConfigActivationFinished();
            }
        }
    }
}
