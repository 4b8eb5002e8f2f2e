/*
 * Builds and registers the recording-settings configuration page with the host through a lazily
 * created singleton. On first use it creates the data accessors, one setting model per kind of
 * recording target, the view, the config control wrapping that view, and the controller that ties
 * them together. Several services are resolved from the service provider, some by registered name.
 * The host calls Entry, which hands each message to the base class; the base class gets the config
 * control from RegisterConfigControls. Loading subscribes to the host's Started event so the view
 * hooks its internal controls only after startup, and unloading removes that subscription.
 */
using System;
using System.Windows.Forms;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Vms;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Message = Ixdalin.RuntimeExtension.Message;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.DeviceTree.Api;
using Ixdalin.Vms.Config.OnvifSetting;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    internal class EntryPoint : Ixdalin.Vms.Config.Core.EntryPoint
    {
        /// <summary>
        /// Set on the first read of Instance and never reset in this class.
        /// </summary>
        private static EntryPoint instance;
        private readonly RecordingSettingConfigController recordingSettingConfigController;
        private readonly ConfigurationControl configControl;
        private readonly RecordingSettingView view;

        /// <summary>
        /// Reading Page goes through Instance, so it creates the whole object graph if that has not
        /// happened yet.
        /// </summary>
        internal static RecordingSettingConfigController Page => Instance.recordingSettingConfigController;

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // The first call here triggers construction of the singleton before any message is
            // processed.
            return Instance.ProcessEntryPoint(msg, data);
        }

        internal static EntryPoint Instance
        {
            get
            {
                // Creates the instance on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new EntryPoint();
                }

                return instance;
            }
        }

        protected override ConfigurationControl[] RegisterConfigControls()
        {
            // Only one control is registered: the one built in the constructor around the shared
            // view.
            return new ConfigurationControl[] { this.configControl };
        }

        protected override bool OnLoad(object data)
        {

            // The base load runs first, and its result is returned unchanged after the
            // subscription is added.
            bool loadResult = base.OnLoad(data);

            // Hooking the view is deferred until the host application raises Started.
            GuiHost.Application.Started += this.OnApplicationStarted;

            return loadResult;
        }

        protected override bool OnUnload(object data)
        {
            // Removes the same handler added in OnLoad, so a reload does not subscribe it twice.
            GuiHost.Application.Started -= this.OnApplicationStarted;


            return true;
        }

        private EntryPoint()
        {
            // This one broker feeds both the recording data provider and the NVR recording setting
            // model.
            ObjectBroker objectBroker = ObjectRepositoryAccess.Latest;
            RecordingDataAccessor recordingDataAccessor = new RecordingDataAccessor(new RecordingDataProvider(objectBroker));
            // One model accessor is shared by the ONVIF model, every CameraModel and the
            // controller.
            RecordingModelAccessor recordingModelAccessor = new RecordingModelAccessor();
            ISettingModel onvifModel = new OnvifModel(recordingModelAccessor);
            ISettingModel nvrRecordingSettingModel = new NvrRecordingSettingModel(objectBroker);
            // Each CameraModel pairs a data object type name with a page selection, for example
            // the NVRDataObject type name with CameraPageSelection.Nvr.
            ISettingModel nvrModel = new CameraModel(
                recordingModelAccessor,
                typeof(NVRDataObject).Name,
                CameraPageSelection.Nvr);
            ISettingModel vrmModel = new CameraModel(
                recordingModelAccessor,
                typeof(VrmDataObject).Name,
                CameraPageSelection.Recording);
            ISettingModel localStorageModel = new CameraModel(
                recordingModelAccessor,
                typeof(LocalStorageDataObject).Name,
                CameraPageSelection.LocalStorage);
            ISettingModel liveModel = new CameraModel(
                recordingModelAccessor,
                typeof(LiveOnlyStructureDataObject).Name,
                CameraPageSelection.Live);
            ISettingModel ibasSettingModel = new CameraModel(
                recordingModelAccessor,
                typeof(DiBosServerDeviceDataObject).Name,
                CameraPageSelection.Ibas);
            ISettingModel vidosNvrSettingModel = new CameraModel(
                recordingModelAccessor,
                typeof(VidosNvrDataObject).Name,
                CameraPageSelection.VidosNvr);
            ISettingModel allegiantModel = new CameraModel(
                recordingModelAccessor,
                typeof(AllegiantDataObject).Name,
                CameraPageSelection.Storage);
            // The encoder model has no type name and selects no page.
            ISettingModel encoderModel = new CameraModel(recordingModelAccessor, null, CameraPageSelection.None);
            ISettingModel dvrRecordingModel = new CameraModel(
               recordingModelAccessor,
               typeof(DvrServerDeviceDataObject).Name,
               CameraPageSelection.Dvr);
            ISettingModel[] models = new ISettingModel[]
            {
                nvrModel,
                vrmModel,
                localStorageModel,
                liveModel,
                ibasSettingModel,
                vidosNvrSettingModel,
                allegiantModel,
                encoderModel,
                nvrRecordingSettingModel,
                onvifModel,
                dvrRecordingModel
            };

            // The profile retriever reads through the same data accessor the controller uses, and
            // reaches devices through the proxy connector and health manager services.
            IOnvifProfileRetriever onvifProfileRetriever = new OnvifVsdkProfileRetriever(
                recordingDataAccessor,
                ServiceProvider.GetObject<IAsyncDeviceProxyConnector>(),
                ServiceProvider.GetObject<IDeviceProxyHealthManager>());

            // Two protocol providers are resolved under different names; both go to the view, but
            // only this one goes to the controller.
            DomeProtocolProvider domeProtocolProvider =
                ServiceProvider.GetObject<DomeProtocolProvider>("DomeProtocolProvider");

            DomeProtocolProvider onvifProtocolProvider =
                ServiceProvider.GetObject<DomeProtocolProvider>("DomeProtocolProviderOnvif");


            // The reader is resolved by the name registered for encoders.
            ICapabilitiesReader capabilitiesReader = ServiceProvider.GetObject<ICapabilitiesReader>(
                "CapabilitiesReaderEncoder");

            var visualContentController = ServiceProvider.GetObject<VisualContentController>("VisualContentController");

            var onvifVideoProfilesDataCache = ServiceProvider.GetObject<IOnvifVideoProfilesDataCache>("OnvifVideoProfilesDataCache");
            
            this.view = new RecordingSettingView(
                onvifProfileRetriever,
                domeProtocolProvider,
                onvifProtocolProvider,
                onvifVideoProfilesDataCache);
            // The controller receives this same control, cast to IConfigControl.
            this.configControl = new RecordingSettingConfigControl(this.view);
            this.recordingSettingConfigController = new RecordingSettingConfigController(
                (IConfigControl)this.configControl,
                this.view,
                models, 
                domeProtocolProvider,
                recordingDataAccessor,
                recordingModelAccessor,
                capabilitiesReader,
                visualContentController);
            // Resolved without a name; it is given the same data accessor that the controller and
            // the profile retriever use.
            var visualContentProvider = ServiceProvider.GetObject<VisualContentProvider>();
            visualContentProvider.SetDataAccessor(recordingDataAccessor);

        }

        private void OnApplicationStarted(object sender, EventArgs e)
        {
            // Runs only after the host application has started, never during construction.
            this.view.HookToInternalControls();
        }
    }
}
