/*
 * Builds, once per process, fixed tables that link data-object types to the icons shown in the
 * tree, on maps, in the cameo toolbar, in the decoder list and in the logbook, loading each icon
 * as a PNG embedded in this assembly. The static constructor picks a resource folder from the
 * host's window style, then runs the Fill methods that load bitmaps into four type-keyed prototype
 * maps plus two dictionaries. The public Create methods then hand out a new map or dictionary
 * built from those prototypes for each caller to extend. Tree images are also stored under each
 * type's full name, for callers that only have a class name string.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using ObjectRepository;
using ObjectRepository.Packages.Adam;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Atm;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Documents;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Fcr;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.MobileVideoService;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.OtherDevices.AccessControl;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Packages.OtherDevices.Lpr;
using ObjectRepository.Packages.OtherDevices.TaskActivityMonitor;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.Packages.Resources;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.Smtp;
using ObjectRepository.Packages.SubPrograms;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserEvents;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VirtualInputs;
using ObjectRepository.Toolkit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Ixdalin.Vms.Core
{
    using INetworkDevice = ObjectRepository.Packages.Vms.INetworkDevice;
    /// <summary>
    /// Factory for generating default type-to-image-mappings. While it is possible to customize
    /// theses mappings after creation by type-checking them every time a device is added/updated
    /// or new data objects are added/updated this functionality is usually encapsulated into
    /// specialized image providers. Those usually get their own mappings by copying the ones from
    /// this factory and then add customizations which can take into account devices or data objects
    /// outside the repository (e.g. drivers).
    /// </summary>
    public static class ImageProviderFactory
    {
        #region Constructor

        /// <summary>
        /// Runs once, the first time any member of the class is touched. Everything in it happens
        /// in a fixed order: the assembly and the empty tables must exist and the resource prefix
        /// must be set before the Fill methods run, and DragMoreThanOneItemImage is loaded last
        /// with the same prefix.
        /// </summary>
        static ImageProviderFactory()
        {
            // this helper method requires the following fields to have been initialized

            assembly = typeof( ImageProviderFactory ).Assembly;
            // Each Fill method adds into these tables, so creating them after the Fill calls would
            // make the first Add dereference a null field inside the static constructor.
            treeImagePrototype = new HierarchicalType2SingleImageMap();
            mapImagePrototype = new HierarchicalType2SingleImageMap();
            cameoToolbarImagePrototype = new HierarchicalType2SingleImageMap();
            decoderListImagePrototype = new HierarchicalType2SingleImageMap();
            logbookImageTable = new Dictionary<Type, Image>();
            stringBasedTreeMapping = new Dictionary<string, Image>();

            // Plain identifier, not a resource lookup, so it is set apart from the image loading
            // and does not depend on the window style.
            DragMoreThanOneItemStringId = "IndepedentImage:MapDragMoreThanOneItem";

            // The theme is read only once, when the class is first touched, so every image keeps
            // the style chosen at that moment even if the host's appearance changes later. A
            // missing Application or Appearance falls back to the plain prefix. For example, under
            // the Windows10 style "Camera_24" resolves to
            // "Ixdalin.Vms.Core.Resources.msp.Camera_24.png".
            resourcePrefix = GuiHost.Application?.Appearance?.WindowStyle == WindowStyle.Windows10
                ? "Ixdalin.Vms.Core.Resources.msp" 
                : "Ixdalin.Vms.Core.Resources";

            // The four Fill calls write to separate tables, so their relative order does not
            // matter. All of them run only after resourcePrefix is fixed, because GetBitmap builds
            // every resource name from it.
            FillTreeImages();
            FillMapImages();
            FillCameoToolbarImages();
            FillDecoderListImages();
            
            // The window style is read a second time here. Under any other style FillLogbookImages
            // never runs, logbookImageTable stays empty, and
            // CreateStringBasedTreeMappingForLogbook then returns the same entries as
            // CreateStringBasedTreeMapping.
            if (GuiHost.Application?.Appearance?.WindowStyle == WindowStyle.Windows10)
            {
                FillLogbookImages();
            }
            
            // Loaded like every other icon, so it also follows the folder chosen by
            // resourcePrefix.
            DragMoreThanOneItemImage = GetBitmap( "DragMoreThanOneItem_48" );
        }

        #endregion


        #region Public Fields

        #endregion


        #region Public Methods
        /// <summary>
        /// Creates the default tree image provider.
        /// </summary>
        /// <returns></returns>
        public static HierarchicalType2SingleImageMap CreateDefaultTreeImageProvider()
        {
            // Each call builds a new HierarchicalType2SingleImageMap from treeImagePrototype, so
            // every caller gets its own instance rather than the static prototype itself.
            return new HierarchicalType2SingleImageMap( treeImagePrototype );
        }

        /// <summary>
        /// Creates the default map image provider.
        /// </summary>
        /// <returns></returns>
        public static HierarchicalType2SingleImageMap CreateDefaultMapImageProvider()
        {
            // Same pattern as the tree provider, but seeded from mapImagePrototype, which uses the
            // mostly 48-pixel icons filled by FillMapImages.
            return new HierarchicalType2SingleImageMap( mapImagePrototype );
        }


        /// <summary>
        /// Creates the cameo toolbar image provider.
        /// </summary>
        /// <returns></returns>
        public static HierarchicalType2SingleImageMap CreateDefaultCameoToolbarImageProvider()
        {
            // Seeded from cameoToolbarImagePrototype; only the camera-like types listed in
            // FillCameoToolbarImages plus DataObject have entries of their own there.
            return new HierarchicalType2SingleImageMap( cameoToolbarImagePrototype );
        }

        /// <summary>
        /// Creates the decoder list image provider.
        /// </summary>
        /// <returns></returns>
        public static HierarchicalType2SingleImageMap CreateDefaultDecoderListImageProvider()
        {
            // Seeded from decoderListImagePrototype, which holds two entries: DataObject and
            // VcsDecoderChannelDataObject.
            return new HierarchicalType2SingleImageMap( decoderListImagePrototype );
        }

        /// <summary>
        /// Creates a dictionary mapping class fullnames of data objects to images. This is intended
        /// for workflows where only strings but no types are available at runtime (e.g. VVS drivers)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, Image> CreateStringBasedTreeMapping()
        {
            // The Dictionary copy constructor copies the key/value pairs into a new dictionary, so
            // adding or replacing keys in the result leaves stringBasedTreeMapping untouched. The
            // Image values are the same objects the factory holds, so they are shared with every
            // other caller.
            return new Dictionary<string, Image>( stringBasedTreeMapping );
        }

        /// <inheritdoc cref="CreateStringBasedTreeMapping"/>
        /// <remarks>The logbook requires additional entries for certain devices</remarks>
        public static Dictionary<string, Image> CreateStringBasedTreeMappingForLogbook()
        {
            // Starts from the ordinary string-keyed tree entries, then overlays the logbook table,
            // so logbook entries win wherever a type has both.
            Dictionary<string, Image> treeMapping = new Dictionary<string, Image>( stringBasedTreeMapping );

            // add logbook specific images
            foreach (KeyValuePair<Type, Image> pair in logbookImageTable)
            {
                // Types whose FullName is null or empty are skipped, since a null key would make
                // the dictionary indexer throw and an empty one matches no class name.
                if (!string.IsNullOrEmpty( pair.Key.FullName ))
                {
                    // The indexer replaces an existing key instead of throwing. For example,
                    // DoorDeviceDataObject's full name first maps to the tree icon AcsDoor_24 and,
                    // under the Windows10 style, is replaced here by AcsDoorLogbook_24.
                    treeMapping[pair.Key.FullName] = pair.Value;
                }
            }

            // The caller owns this dictionary; later calls build a fresh one each time.
            return treeMapping;
        }
        #endregion

        #region Class Functions

        /// <summary>
        /// Registers one tree icon under both the type and the type's full name, which keeps the
        /// type map and the string map in step. The same Image instance goes into both.
        /// </summary>
        private static void AddTreeImage( Type type, Image image )
        {
            // The behaviour of Add when a type is already present belongs to
            // HierarchicalType2SingleImageMap and is not decided here.
            treeImagePrototype.Add( type, image );
            // Uses the indexer, so when a type is registered twice the later image replaces the
            // earlier one in the string map.
            stringBasedTreeMapping[type.FullName] = image;
        }

        /// <summary>
        /// Fills the tree prototype and the string map in a single pass. Each GetBitmap call
        /// creates its own Bitmap, so names used many times, such as Relay_24 or Input_24, yield
        /// separate image objects per type.
        /// </summary>
        private static void FillTreeImages()
        {
            // The DataObject base type gets an icon in the tree map, and also in the map, cameo
            // toolbar and decoder list maps, each time RootDevice_24.
            AddTreeImage( typeof( DataObject ), GetBitmap( "RootDevice_24" ) );
            AddTreeImage( typeof( DiBosServerDeviceDataObject ), GetBitmap( "Dibos_24" ) );
            AddTreeImage( typeof( DiBosCameraDataObject ), GetBitmap( "CameraDibos_24" ) );
            AddTreeImage( typeof( DiBosRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( DiBosInputDataObject ), GetBitmap( "Input_24" ) );
            AddTreeImage( typeof( ExportRootDataObject ), GetBitmap( "ExportTreeRoot" ) );
            AddTreeImage( typeof( DiBosExportDataObject ), GetBitmap( "Export" ) );
            AddTreeImage( typeof( DiBosExportCameraDataObject ), GetBitmap( "Export_Camera_24" ) );
            AddTreeImage( typeof( DvrServerDeviceDataObject ), GetBitmap( "Divar_24" ) );
            AddTreeImage( typeof( DvrCameraDataObject ), GetBitmap( "CameraDvr_24" ) );
            AddTreeImage( typeof( DvrInputDataObject ), GetBitmap( "Input_24" ) );
            AddTreeImage( typeof( DvrRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( LogicalTreeNode ), GetBitmap( "RootLogical_24" ) );
            AddTreeImage( typeof( LogicalTreeNodeRootDataObject ), GetBitmap( "ServerCentral_24" ) );

            AddTreeImage( typeof( MultisiteLogicalTreeNodeRootDataObject ), GetBitmap( "RootLogical_24" ) );
            AddTreeImage( typeof( MapDataObject ), GetBitmap( "MapNode_24" ) );
            AddTreeImage( typeof( MapViewportDataObject ), GetBitmap( "MapViewport_24" ) );
            AddTreeImage( typeof( DocumentDataObject ), GetBitmap( "Document_24" ) );
            AddTreeImage( typeof( SubProgramLauncherDataObject ), GetBitmap( "SubProgram_24" ) );
            AddTreeImage( typeof( RelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( InputDataObject ), GetBitmap( "Input_24" ) );


            AddTreeImage( typeof( StructureRoot ), GetBitmap( "Favorites_24" ) );
            AddTreeImage( typeof( StructureNode ), GetBitmap( "Folder_24" ) );
            AddTreeImage( typeof( TreeNodeLinkedObjectPlaceholder ), GetBitmap( "Placeholder_24" ) );
            AddTreeImage( typeof( CameoViewResourceDataObject ), GetBitmap( "View_24" ) );
            AddTreeImage( typeof( CameraStateResourceDataObject ), GetBitmap( "Camera_24" ) );
            AddTreeImage( typeof( SequenceDataObject ), GetBitmap( "Sequence_24" ) );
            AddTreeImage( typeof( ScriptletObject ), GetBitmap( "CommandScript_24" ) );

            AddTreeImage( typeof( VcsDecoderDeviceDataObject ), GetBitmap( "Decoder_24" ) );
            AddTreeImage( typeof( VcsEncoderDeviceDataObject ), GetBitmap( "EncoderAssigned_24" ) );
            // The VRM wrapper types are registered with the same icons as the encoder and camera
            // data objects beside them (EncoderAssigned_24 and Camera_24).
            AddTreeImage( typeof( VcsVrmEncoderWrapper ), GetBitmap( "EncoderAssigned_24" ) );
            AddTreeImage( typeof( VcsAudioDataObject ), GetBitmap( "SpeakerOn_24" ) );
            AddTreeImage( typeof( VcsCameraDataObject ), GetBitmap( "Camera_24" ) );
            AddTreeImage( typeof( VcsVrmCameraWrapper ), GetBitmap( "Camera_24" ) );
            AddTreeImage( typeof( VcsSerialPortDataObject ), GetBitmap( "SerialPort_24" ) );
            AddTreeImage( typeof( DecoderChannelDataObject ), GetBitmap( "Decoder_24" ) );
            AddTreeImage( typeof( VcsDecoderChannelDataObject ), GetBitmap( "Decoder_24" ) );
            AddTreeImage( typeof( VcsDecoderRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( VrmExportDataObject ), GetBitmap( "Export" ) );
            AddTreeImage( typeof( VrmExportCameraDataObject ), GetBitmap( "Export_Camera_24" ) );
            AddTreeImage( typeof( VcsEncoderRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( VcsEncoderInputDataObject ), GetBitmap( "Input_24" ) );

			// Generic encoder and camera types use the same icons as the VCS encoder and camera
			// entries.
			AddTreeImage(typeof(AnyEncoderDataObject), GetBitmap("EncoderAssigned_24"));
            AddTreeImage( typeof( AnyCameraDataObject ), GetBitmap( "Camera_24" ) );

            AddTreeImage( typeof( BaseVrmDataObject ), GetBitmap( "VRM_24" ) );
            AddTreeImage( typeof( VrmDataObject ), GetBitmap( "VRM_24" ) );
            AddTreeImage( typeof( SecondaryVrmDataObject ), GetBitmap( "VRMSecondary_24" ) );
            AddTreeImage( typeof( PrimaryFailoverVrmDataObject ), GetBitmap( "VRMFailover_24" ) );
            AddTreeImage( typeof( SecondaryFailoverVrmDataObject ), GetBitmap( "VRMSecondaryFailover_24" ) );
            AddTreeImage( typeof( VrmStorage ), GetBitmap( "VRMStorage_24" ) );
            AddTreeImage( typeof( VrmLune ), GetBitmap( "LUN_24" ) );
            AddTreeImage( typeof( StreamingGatewayDataObject ), GetBitmap( "StreamingGateway_24" ) );
            AddTreeImage( typeof( StreamingGatewayChannelDataObject ), GetBitmap( "StreamingGatewayCamera_24" ) );
            AddTreeImage( typeof( VrmPoolDataObject ), GetBitmap( "VrmPool_24" ) );

            AddTreeImage( typeof( OnvifEncoderDataObject ), GetBitmap( "OnvifEncoder_24" ) );
            AddTreeImage( typeof( OnvifCameraDataObject ), GetBitmap( "OnvifCamera_24" ) );
            AddTreeImage( typeof( OnvifRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( OnvifEncoderInputDataObject ), GetBitmap( "Input_24" ) );

            AddTreeImage( typeof( AllegiantDataObject ), GetBitmap( "Allegiant_24" ) );
            AddTreeImage( typeof( AllegiantCameraDataObject ), GetBitmap( "CameraMatrixOn_24" ) );
            AddTreeImage( typeof( AllegiantInputDataObject ), GetBitmap( "Input_24" ) );

            AddTreeImage( typeof( AnalogMonitorGroupDataObject ), GetBitmap( "AMG_24" ) );
            AddTreeImage( typeof( WorkstationDataObject ), GetBitmap( "Workstation_24" ) );
            AddTreeImage( typeof( DefaultWorkstationDataObject ), GetBitmap( "WorkstationDefault_24" ) );

            AddTreeImage( typeof( PosBridgeDeviceDataObject ), GetBitmap( "ATMPOSBridge_24" ) );
            AddTreeImage( typeof( PosBridgeInputDataObject ), GetBitmap( "ATMPOSBridge_24" ) );

            AddTreeImage( typeof( DtpDataObject ), GetBitmap( "Dtp_24" ) );
            AddTreeImage( typeof( AtmDataObject ), GetBitmap( "ATMBox_24" ) );
            AddTreeImage( typeof( AtmInputDataObject ), GetBitmap( "ATMBox_24" ) );

            AddTreeImage( typeof( FcrDeviceDataObject ), GetBitmap( "Fcr_24" ) );
            AddTreeImage( typeof( SmtpDeviceDataObject ), GetBitmap( "Email_24" ) );

            AddTreeImage( typeof( MobileVideoServiceDataObject ), GetBitmap( "MobileVideoServiceDevice_24" ) );
            AddTreeImage( typeof( VirtualInputsDeviceDataObject ), GetBitmap( "VirtualInputs_24" ) );

            AddTreeImage( typeof( RMonTrafficWatcherDeviceDataObject ), GetBitmap( "NetworkMonitor_24" ) );
            AddTreeImage( typeof( RMonEventReceiverDeviceDataObject ), GetBitmap( "NetworkMonitor_24" ) );
            AddTreeImage( typeof( SnmpTrapReceiverDeviceDataObject ), GetBitmap( "NetworkMonitor_24" ) );

            AddTreeImage( typeof( StructureNodeDataObject ), GetBitmap( "Folder_24" ) );

            AddTreeImage( typeof( VcsDecoderInputDataObject ), GetBitmap( "Input_24" ) );

            // AllegiantInputDataObject and AllegiantCameraDataObject were already registered
            // above. In the string map these later calls replace the earlier entries, so the
            // camera's full name ends up mapped to CameraMatrix_24, not CameraMatrixOn_24.
            AddTreeImage( typeof( AllegiantInputDataObject ), GetBitmap( "Input_24" ) );
            AddTreeImage( typeof( AllegiantCameraDataObject ), GetBitmap( "CameraMatrix_24" ) );

            AddTreeImage( typeof( NVRDataObject ), GetBitmap( "ServerNVR_24" ) );
            AddTreeImage( typeof( RedundantNVRDataObject ), GetBitmap( "ServerNVRRedundant_24" ) );
            AddTreeImage( typeof( FailoverNVRDataObject ), GetBitmap( "ServerFailover_24" ) );
            AddTreeImage( typeof( VidosNvrDataObject ), GetBitmap( "VidosNvr_24" ) );

            AddTreeImage( typeof( VrmTarget ), GetBitmap( "TargetID_24" ) );

            // VirtualInputsDeviceDataObject was already registered above with the same resource
            // name. A second call still loads a second Bitmap and writes it into the string map.
            AddTreeImage( typeof( VirtualInputsDeviceDataObject ), GetBitmap( "VirtualInputs_24" ) );
            AddTreeImage( typeof( VirtualInputDataObject ), GetBitmap( "VirtualInput_24" ) );

            AddTreeImage( typeof( AdamDataObject ), GetBitmap( "AdamBox_24" ) );
            AddTreeImage( typeof( AdamRelayDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( AdamInputDataObject ), GetBitmap( "Input_24" ) );

            // INetworkDevice here is the Vms package interface, fixed by the using alias at the
            // top of the namespace, so it is an interface type that is being keyed.
            AddTreeImage( typeof( INetworkDevice ), GetBitmap( "NetworkMonitor_24" ) );
            AddTreeImage( typeof( EventTreeRootNodeDataObject ), GetBitmap( "EventsTreeRoot_24" ) );

            // These ten entries call treeImagePrototype.Add directly instead of AddTreeImage. As a
            // result, the event and user-management types from AuthenticationNotifierDevice to
            // ScriptLoggerDeviceDataObject are in the type map only and are absent from
            // CreateStringBasedTreeMapping's result.
            treeImagePrototype.Add( typeof( AuthenticationNotifierDevice ), GetBitmap( "DeviceAuthentication_24" ) );
            treeImagePrototype.Add( typeof( UserDataObject ), GetBitmap( "DeviceLogin_24" ) );
            treeImagePrototype.Add( typeof( ScheduleDataObject ), GetBitmap( "DeviceScheduler_24" ) );
            treeImagePrototype.Add( typeof( UserEventDataObject ), GetBitmap( "DeviceUserButtons_24" ) );
            treeImagePrototype.Add( typeof( UserGroupDataObject ), GetBitmap( "DeviceUserActions_24" ) );
            treeImagePrototype.Add( typeof( SystemEventDeviceDataObject ), GetBitmap( "DeviceSystemEvents_24" ) );
            treeImagePrototype.Add( typeof( AlarmNotifierDevice ), GetBitmap( "DeviceAlarms_24" ) );
            treeImagePrototype.Add( typeof( TimeControlledBackupNotifierDevice ), GetBitmap( "DeviceBackup_24" ) );
            treeImagePrototype.Add( typeof( CompoundDeviceDataObject ), GetBitmap( "CompoundEvent_24" ) );
            treeImagePrototype.Add( typeof( ScriptLoggerDeviceDataObject ), GetBitmap( "DeviceScriptMessages_24" ) );

            // From here on, registrations go through AddTreeImage again, so the intrusion panel,
            // multisite, analytics, LPR and access control types reach both maps.
            AddTreeImage( typeof( IntrusionPanelDevicesRootDataObject ), GetBitmap( "IntrusionPanelNode_24" ) );
            AddTreeImage( typeof( IntrusionPanelDeviceDataObject ), GetBitmap( "IntrusionPanel_24" ) );
            AddTreeImage( typeof( IntrusionPanelAreaDataObject ), GetBitmap( "IntrusionPanelArea_24" ) );
            AddTreeImage( typeof( IntrusionPanelPointDataObject ), GetBitmap( "IntrusionPanelPoint_24" ) );
            AddTreeImage( typeof( IntrusionPanelOutputDataObject ), GetBitmap( "Relay_24" ) );
            AddTreeImage( typeof( IntrusionPanelDoorDataObject ), GetBitmap( "IntrusionPanelDoor_24" ) );

            AddTreeImage( typeof( MultisiteServersRootDataObject ), GetBitmap( "ServerList_24" ) );
            AddTreeImage( typeof( ServerDataObject ), GetBitmap( "ServerCentralNetworkNode_24" ) );
            AddTreeImage( typeof( UnmonitoredSiteDataObject ), GetBitmap( "UnmonitoredSite_24" ) );
            AddTreeImage( typeof( UnmonitoredNetworkDeviceDataObject ), GetBitmap( "UnmonitoredNetworkDevice_24" ) );

            AddTreeImage( typeof( VideoAnalyticConnectorDataObject ), GetBitmap( "VideoAnalysisNode_24" ) );
            AddTreeImage( typeof( TrsDataObject ), GetBitmap( "TrsNode_24" ) );
            AddTreeImage( typeof( TrsVideoStreamDataObject ), GetBitmap( "TrsVideoStream_24" ) );
            AddTreeImage( typeof( TrsStructureNodeDataObject ), GetBitmap( "TrsNode_24" ) );

            AddTreeImage( typeof( TattileCameraDataObject ), GetBitmap( "TattileCamera_24" ) );
            AddTreeImage( typeof( LprDevicesRootDataObject ), GetBitmap( "TattileCamera_24" ) );

            AddTreeImage( typeof( AccessControlSystemDeviceDataObject ), GetBitmap( "AccessControlSystem_24" ) );
            AddTreeImage( typeof( AccessControllerDeviceDataObject ), GetBitmap( "AcsController_24" ) );
            AddTreeImage( typeof( EntranceDataObject ), GetBitmap( "AcsEntrance_24" ) );
            AddTreeImage( typeof( CredentialReaderDeviceDataObject ), GetBitmap( "AcsReader_24" ) );
            AddTreeImage( typeof( DoorDeviceDataObject ), GetBitmap( "AcsDoor_24" ) );

            // These two types fall back to the generic RootDevice_24 icon that DataObject uses.
            AddTreeImage( typeof( TaskActivityMonitorDeviceDataObject ), GetBitmap( "RootDevice_24" ) );
            AddTreeImage( typeof( UserGroupBaseDataObject ), GetBitmap( "RootDevice_24" ) );
        }

        /// <summary>
        /// Fills the map prototype with mostly 48-pixel variants of the tree icons. Only types
        /// listed here get a map icon of their own.
        /// </summary>
        private static void FillMapImages()
        {
            mapImagePrototype.Add( typeof( DataObject ), GetBitmap( "RootDevice_24" ) );
            // VCS and generic cameras share Camera_48, while the DiBos, DVR, ONVIF, Allegiant and
            // streaming gateway cameras below get icons of their own.
            mapImagePrototype.Add( typeof( VcsCameraDataObject ), GetBitmap( "Camera_48" ) );
            mapImagePrototype.Add( typeof( AnyCameraDataObject ), GetBitmap( "Camera_48" ) );
            mapImagePrototype.Add( typeof( InputDataObject ), GetBitmap( "Input_48" ) );
            mapImagePrototype.Add( typeof( RelayDataObject ), GetBitmap( "Relay_48" ) );
            mapImagePrototype.Add( typeof( DiBosInputDataObject ), GetBitmap( "Input_48" ) );
            mapImagePrototype.Add( typeof( DiBosRelayDataObject ), GetBitmap( "Relay_48" ) );
            mapImagePrototype.Add( typeof( AllegiantInputDataObject ), GetBitmap( "Input_48" ) );
            mapImagePrototype.Add( typeof( AllegiantCameraDataObject ), GetBitmap( "CameraMatrix_48" ) );
            mapImagePrototype.Add( typeof( DiBosCameraDataObject ), GetBitmap( "CameraDibos_48" ) );
            mapImagePrototype.Add( typeof( DvrCameraDataObject ), GetBitmap( "CameraDivar_48" ) );
            mapImagePrototype.Add( typeof( OnvifCameraDataObject ), GetBitmap( "CameraOnvif_48" ) );
            mapImagePrototype.Add( typeof( StreamingGatewayChannelDataObject ), GetBitmap( "CameraStreamingGateway_48" ) );
            // On maps, a MapDataObject is shown with a link icon, not the MapNode icon used in the
            // tree.
            mapImagePrototype.Add( typeof( MapDataObject ), GetBitmap( "Link_48" ) );
            mapImagePrototype.Add( typeof( SequenceDataObject ), GetBitmap( "Sequence_48" ) );
            mapImagePrototype.Add( typeof( ScriptletObject ), GetBitmap( "CommandScript_48" ) );
            mapImagePrototype.Add( typeof( DocumentDataObject ), GetBitmap( "Document_48" ) );
            mapImagePrototype.Add( typeof( SubProgramLauncherDataObject ), GetBitmap( "SubProgram_48" ) );
            mapImagePrototype.Add( typeof( VirtualInputDataObject ), GetBitmap( "VirtualInput_48" ) );
            mapImagePrototype.Add( typeof( BaseVrmDataObject ), GetBitmap( "VRM_48" ) );
            mapImagePrototype.Add( typeof( VrmDataObject ), GetBitmap( "VRM_48" ) );
            mapImagePrototype.Add( typeof( SecondaryVrmDataObject ), GetBitmap( "VRMSecondary_48" ) );
            mapImagePrototype.Add( typeof( PrimaryFailoverVrmDataObject ), GetBitmap( "VRMFailover_48" ) );
            mapImagePrototype.Add( typeof( SecondaryFailoverVrmDataObject ), GetBitmap( "VRMSecondaryFailover_48" ) );
            mapImagePrototype.Add( typeof( VrmStorage ), GetBitmap( "VRMStorage_48" ) );

            mapImagePrototype.Add( typeof( IntrusionPanelDeviceDataObject ), GetBitmap( "IntrusionPanel_48" ) );
            mapImagePrototype.Add( typeof( IntrusionPanelAreaDataObject ), GetBitmap( "IntrusionPanelArea_48" ) );
            mapImagePrototype.Add( typeof( IntrusionPanelPointDataObject ), GetBitmap( "IntrusionPanelPoint_48" ) );
            mapImagePrototype.Add( typeof( IntrusionPanelOutputDataObject ), GetBitmap( "Relay_48" ) );
            mapImagePrototype.Add( typeof( IntrusionPanelDoorDataObject ), GetBitmap( "IntrusionPanelDoor_48" ) );

            mapImagePrototype.Add( typeof( ServerDataObject ), GetBitmap( "ServerCentralNetworkNode_48" ) );
            mapImagePrototype.Add( typeof( UnmonitoredSiteDataObject ), GetBitmap( "UnmonitoredSite_48" ) );

            mapImagePrototype.Add( typeof( VideoAnalyticConnectorDataObject ), GetBitmap( "VideoAnalysisNode_24" ) );
            mapImagePrototype.Add( typeof( TrsDataObject ), GetBitmap( "TrsNode_48" ) );

            mapImagePrototype.Add( typeof( TattileCameraDataObject ), GetBitmap( "TattileCamera_48" ) );

            mapImagePrototype.Add( typeof( CredentialReaderDeviceDataObject ), GetBitmap( "AcsReader_48" ) );
            mapImagePrototype.Add( typeof( DoorDeviceDataObject ), GetBitmap( "AcsDoor_48" ) );
        }

        /// <summary>
        /// Cameo toolbar icons use resource names with the CB_ prefix and no size suffix. Only
        /// camera-like types and the DiBos export camera are listed.
        /// </summary>
        private static void FillCameoToolbarImages()
        {
            cameoToolbarImagePrototype.Add( typeof( DataObject ), GetBitmap( "RootDevice_24" ) );
            cameoToolbarImagePrototype.Add( typeof( VcsCameraDataObject ), GetBitmap( "CB_Camera" ) );
            cameoToolbarImagePrototype.Add( typeof( AnyCameraDataObject ), GetBitmap( "CB_Camera" ) );
            cameoToolbarImagePrototype.Add( typeof( AllegiantCameraDataObject ), GetBitmap( "CB_CameraMatrix" ) );
            cameoToolbarImagePrototype.Add( typeof( DiBosCameraDataObject ), GetBitmap( "CB_CameraDibos" ) );
            cameoToolbarImagePrototype.Add( typeof( DvrCameraDataObject ), GetBitmap( "CB_CameraDivar" ) );
            cameoToolbarImagePrototype.Add( typeof( OnvifCameraDataObject ), GetBitmap( "CB_CameraOnvif" ) );
            cameoToolbarImagePrototype.Add( typeof( StreamingGatewayChannelDataObject ), GetBitmap( "CB_CameraStreamingGateway" ) );
            cameoToolbarImagePrototype.Add( typeof( DiBosExportCameraDataObject ), GetBitmap( "CB_ExportCamera" ) );
        }

        /// <summary>
        /// The decoder list distinguishes only VCS decoder channels, shown as AnalogMonitor_32;
        /// other types rely on the DataObject entry.
        /// </summary>
        private static void FillDecoderListImages()
        {
            decoderListImagePrototype.Add( typeof( DataObject ), GetBitmap( "RootDevice_24" ) );
            decoderListImagePrototype.Add( typeof( VcsDecoderChannelDataObject ), GetBitmap( "AnalogMonitor_32" ) );
        }

        /// <summary>
        /// Called only under the Windows10 style. Entries added here override the tree icon for the
        /// same type when CreateStringBasedTreeMappingForLogbook builds its dictionary.
        /// </summary>
        private static void FillLogbookImages()
        {
            logbookImageTable.Add( typeof( DoorDeviceDataObject ), GetBitmap( "AcsDoorLogbook_24" ) );
        }

        /// <summary>
        /// Builds the full manifest resource name as prefix, dot, name and ".png". For example,
        /// with the plain prefix, Relay_24 becomes "Ixdalin.Vms.Core.Resources.Relay_24.png".
        /// Manifest resource lookup matches names case-sensitively, so the name must match the
        /// embedded file exactly.
        /// </summary>
        internal static Bitmap GetBitmap( string name )
        {
            return new Bitmap( GetResourceStream( resourcePrefix + "." + name + ".png" ) );
        }

        /// <summary>
        /// Looks up the resource only in this class's own assembly, which is cached in the assembly
        /// field.
        /// </summary>
        private static Stream GetResourceStream( string resourceName )
        {
            // GetManifestResourceStream returns null, rather than throwing, when no resource has
            // that name.
            Stream stream = assembly.GetManifestResourceStream( resourceName );

            // on purpose: stream can be null
            return stream;
        }
        #endregion

        #region Member
        /// <summary>
        /// Set once in the static constructor to the assembly that declares this class, and used
        /// for every resource lookup.
        /// </summary>
        private static readonly Assembly assembly;
        /// <summary>
        /// Decided once from the host's window style; every bitmap, including those loaded later
        /// through the internal GetBitmap, uses it.
        /// </summary>
        private static readonly string resourcePrefix;

        /// <summary>
        /// Prototypes are never handed out directly; the Create methods build a new map from them
        /// on each call.
        /// </summary>
        private static readonly HierarchicalType2SingleImageMap treeImagePrototype;
        private static readonly HierarchicalType2SingleImageMap mapImagePrototype;
        private static readonly HierarchicalType2SingleImageMap cameoToolbarImagePrototype;
        private static readonly HierarchicalType2SingleImageMap decoderListImagePrototype;
        /// <summary>
        /// Type-keyed overrides for the logbook only, filled just under the Windows10 style and
        /// read by CreateStringBasedTreeMappingForLogbook.
        /// </summary>
        private static readonly Dictionary<Type, Image> logbookImageTable;
        /// <summary>
        /// Keyed by Type.FullName and written only through AddTreeImage, so it mirrors the tree map
        /// apart from the entries added with treeImagePrototype.Add directly.
        /// </summary>
        private static readonly Dictionary<string, Image> stringBasedTreeMapping;

        /// <summary>Image to be used for dragging more than one item in the Map Object Chooser.</summary>
        public static readonly Image DragMoreThanOneItemImage;

        /// <summary>StringId used for independant image of dragging more than one item in the Map Object Chooser.</summary>
        public static readonly string DragMoreThanOneItemStringId;
        #endregion
    }
}
