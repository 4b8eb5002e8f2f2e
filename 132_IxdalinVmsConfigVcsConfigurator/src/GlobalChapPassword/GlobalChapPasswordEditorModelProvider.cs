/*
 * Builds the editor model for the global iSCSI CHAP password and writes the edited values back to
 * configuration objects. The constructor reads the system settings and all VRMs, VRM storage,
 * encoders, decoders and streaming gateways from the object broker once. It wraps each in a
 * DeviceDataModel holding the source object, its current CHAP password and whether its type is
 * supported. Save stores the global password, raises a menu update and copies the password onto
 * the source objects of devices whose model already carries it. SetChapPassword writes to
 * whichever field each object type uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    /// <summary>
    ///  Editor model provider for global IP Storage authentication editor.
    /// </summary>
    public class GlobalChapPasswordEditorModelProvider : IGlobalChapPasswordEditorModelProvider
    {
        /// <summary>
        /// Used in the constructor to load devices, and again in Save to fetch the system settings
        /// it updates.
        /// </summary>
        private readonly IObjectBroker objectBroker;
        /// <summary>
        /// Sets each model's IsSupported flag. RecordingCamera and the two failover VRM types are
        /// not listed. Storage that maps to RecordingCamera therefore shows as unsupported, and
        /// IsChapPasswordAlreadySetOrNotSupported ignores it.
        /// </summary>
        private readonly IList<ChapPasswordDeviceTypes> supportedDeviceTypes = new List<ChapPasswordDeviceTypes>()
                                                                                   {
                                                                                       ChapPasswordDeviceTypes.VideoDecoder,
                                                                                       ChapPasswordDeviceTypes.VideoEncoder,
                                                                                       ChapPasswordDeviceTypes.VideoStreamGateway,
                                                                                       ChapPasswordDeviceTypes.Unknown,
                                                                                       ChapPasswordDeviceTypes.SecondaryVrm,
                                                                                       ChapPasswordDeviceTypes.PrimaryVrm,
                                                                                       ChapPasswordDeviceTypes.ESeriesMain,
                                                                                       ChapPasswordDeviceTypes.ESeriesStandby,
                                                                                       ChapPasswordDeviceTypes.EBracketMain,
                                                                                       ChapPasswordDeviceTypes.EBracketStandby,
                                                                                       ChapPasswordDeviceTypes.ExpansionUnitMain,
                                                                                       ChapPasswordDeviceTypes.ExpansionUnitStandby
                                                                                   };

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalChapPasswordEditorModelProvider"/> class.
        /// </summary>
        /// <param name="broker">Instance of object broker.</param>
        public GlobalChapPasswordEditorModelProvider(IObjectBroker broker)
        {
            ArgumentGuard.VerifyNullObject(broker, nameof(broker));
            objectBroker = broker;

            // The device lists are read only here, so devices added later do not appear in Model
            // until a new provider is built.
            SystemSettingsDataObject systemSettings = objectBroker.GetFirst<SystemSettingsDataObject>();
            IEnumerable<BaseVrmDataObject> secondaryVrmServers = objectBroker.GetAllObjects<BaseVrmDataObject>();
            IEnumerable<VrmStorage> recordingCameras = objectBroker.GetAllObjects<VrmStorage>();
            IEnumerable<VcsEncoderDeviceDataObject> vcsEncoders = objectBroker.GetAllObjects<VcsEncoderDeviceDataObject>();
            IEnumerable<VcsDecoderDeviceDataObject> vcsDecoders = objectBroker.GetAllObjects<VcsDecoderDeviceDataObject>();
            IEnumerable<VcsStreamingGatewayDataObject> vcsStreamingGateways = objectBroker.GetAllObjects<VcsStreamingGatewayDataObject>();

            // A missing global password is shown as an empty string, which
            // IsChapPasswordAlreadySetOrNotSupported answers with true.
            Model = new GlobalChapPasswordEditorModel()
            {
                PasswordModel = new PasswordEditModel()
                {
                    Password = systemSettings.GlobalIscsiChapPassword ?? string.Empty,
                }
            };

            // A null or empty list adds no models, and the same holds for each category below.
            if (secondaryVrmServers != null && secondaryVrmServers.Any())
            {
                foreach (var secondaryVrmServer in secondaryVrmServers)
                {
                    // This overload never yields PrimaryVrm, so only SecondaryVrm and Unknown
                    // objects reach the Add. The two failover kinds fall to default and are left
                    // out of the model.
                    var dataModelType = this.ConvertToPasswordDeviceTypes(secondaryVrmServer);
                    switch (dataModelType)
                    {
                        case ChapPasswordDeviceTypes.Unknown:
                        case ChapPasswordDeviceTypes.SecondaryVrm:
                        case ChapPasswordDeviceTypes.PrimaryVrm:
                            this.Model.DeviceDataModels.Add(new DeviceDataModel(
                                secondaryVrmServer.DisplayName,
                                secondaryVrmServer.DeviceTypeDisplayName,
                                secondaryVrmServer.Protocol,
                                secondaryVrmServer.NetworkAddress,
                                secondaryVrmServer.UserName,
                                secondaryVrmServer.Password,
                                dataModelType,
                                secondaryVrmServer,
                                secondaryVrmServer.ChapPassword,
                                this.supportedDeviceTypes.Contains(dataModelType)));
                            break;
                        default:
                            continue;
                    }
                }
            }

            // Storage entries are added whatever type they map to. Their display type comes from
            // IScsiType.Text, and no protocol is passed.
            if (recordingCameras != null && recordingCameras.Any())
            {
                foreach (var recordingStorage in recordingCameras)
                {
                    // The six E-Series, E-Bracket and expansion-unit kinds get their own types and
                    // so reach the E-Series setter; any other storage becomes RecordingCamera.
                    // ConfigIp1 is used as the address when it is set, otherwise NetworkAddress.
                    // The E-Series setter groups and connects by this address.
                    var dataModelType = this.ConvertToPasswordDeviceTypes(recordingStorage);

                    this.Model.DeviceDataModels.Add(new DeviceDataModel(
                        recordingStorage.DisplayName,
                        recordingStorage.IScsiType.Text,
                        null,
                        string.IsNullOrEmpty(recordingStorage.ConfigIp1) ? recordingStorage.NetworkAddress : recordingStorage.ConfigIp1,
                        recordingStorage.UserName,
                        recordingStorage.Password,
                        dataModelType,
                        recordingStorage,
                        recordingStorage.ChapPassword,
                        this.supportedDeviceTypes.Contains(dataModelType)));
                }
            }

            // Encoders keep their CHAP password in UserPassword, so the editor compares that field
            // and Save writes it back.
            if (vcsEncoders != null && vcsEncoders.Any())
            {
                foreach (var vcsEncoder in vcsEncoders)
                {
                    this.Model.DeviceDataModels.Add(new DeviceDataModel(
                        vcsEncoder.DisplayName,
                        vcsEncoder.DeviceTypeDisplayName,
                        vcsEncoder.Protocol,
                        vcsEncoder.NetworkAddress,
                        vcsEncoder.UserName,
                        vcsEncoder.Password,
                        ChapPasswordDeviceTypes.VideoEncoder,
                        vcsEncoder,
                        vcsEncoder.UserPassword,
                        this.supportedDeviceTypes.Contains(ChapPasswordDeviceTypes.VideoEncoder)));
                }
            }

            // Decoders take their credentials from the Credentials object and keep the CHAP
            // password in DestinationPassword.
            if (vcsDecoders != null && vcsDecoders.Any())
            {
                foreach (var vcsDecoder in vcsDecoders)
                {
                    this.Model.DeviceDataModels.Add(new DeviceDataModel(
                        vcsDecoder.DisplayName,
                        vcsDecoder.DeviceTypeDisplayName,
                        vcsDecoder.Protocol,
                        vcsDecoder.NetworkAddress,
                        vcsDecoder.Credentials.UserName,
                        vcsDecoder.Credentials.Password,
                        ChapPasswordDeviceTypes.VideoDecoder,
                        vcsDecoder,
                        vcsDecoder.DestinationPassword,
                        this.supportedDeviceTypes.Contains(ChapPasswordDeviceTypes.VideoDecoder)));
                }
            }

            // Streaming gateways also read their credentials from Credentials, but keep the CHAP
            // password in UserPassword, as encoders do.
            if (vcsStreamingGateways != null && vcsStreamingGateways.Any())
            {
                foreach (var vcsStreamingGateway in vcsStreamingGateways)
                {
                    this.Model.DeviceDataModels.Add(new DeviceDataModel(
                        vcsStreamingGateway.DisplayName,
                        vcsStreamingGateway.DeviceTypeDisplayName,
                        vcsStreamingGateway.Protocol,
                        vcsStreamingGateway.NetworkAddress,
                        vcsStreamingGateway.Credentials.UserName,
                        vcsStreamingGateway.Credentials.Password,
                        ChapPasswordDeviceTypes.VideoStreamGateway,
                        vcsStreamingGateway,
                        vcsStreamingGateway.UserPassword,
                        this.supportedDeviceTypes.Contains(ChapPasswordDeviceTypes.VideoStreamGateway)));
                }
            }
        }

        /// <inheritdoc cref="IGlobalChapPasswordEditorModelProvider.Model"/>>
        public GlobalChapPasswordEditorModel Model { get; private set; }

        /// <inheritdoc cref="IGlobalChapPasswordEditorModelProvider.Save"/>>
        public void Save(GlobalChapPasswordEditorModel model)
        {
            ArgumentGuard.VerifyNullObject(model, nameof(model));

            // The global value is stored and MenuProviderFactory.RaiseUpdateEvent is called before
            // any device object changes.
            SystemSettingsDataObject systemSettings = objectBroker.GetFirst<SystemSettingsDataObject>();
            systemSettings.GlobalIscsiChapPassword = model.PasswordModel.Password;
            MenuProviderFactory.RaiseUpdateEvent();

            // Only models whose ChapPassword already equals the new global password are written.
            // Devices not marked with that value keep their stored password. Example: with global
            // "abc" and models holding "abc" and "old", only the first model's object is written.
            // The result of SetChapPassword is not checked.
            foreach (var dataModel in model.DeviceDataModels)
            {
                if (dataModel.ChapPassword == model.PasswordModel.Password)
                {
                    SetChapPassword(dataModel.DeviceDataObject, dataModel.ChapPasswordDeviceType, dataModel.ChapPassword);
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. Any BaseVrmDataObject that is none of
        /// the three listed classes maps to Unknown.
        /// </summary>
        private ChapPasswordDeviceTypes ConvertToPasswordDeviceTypes(BaseVrmDataObject vrmDataObject)
        {
            if (vrmDataObject is SecondaryVrmDataObject)
            {
                return ChapPasswordDeviceTypes.SecondaryVrm;
            }
            
            if (vrmDataObject is SecondaryFailoverVrmDataObject)
            {
                return ChapPasswordDeviceTypes.SecondaryFailoverVrm;
            }
            
            if (vrmDataObject is PrimaryFailoverVrmDataObject)
            {
                return ChapPasswordDeviceTypes.PrimaryFailoverVrm;
            }
            
            return ChapPasswordDeviceTypes.Unknown;
        }

        private ChapPasswordDeviceTypes ConvertToPasswordDeviceTypes(VrmStorage vrmStorage)
        {
            var iScsiType = vrmStorage.IScsiType;
            // Only the Minor part of IScsiType selects the kind. Six values map one to one, and
            // every other value becomes RecordingCamera.
            switch ((Ixdalin.StoreManagerUI.ISCSIDeviceType)iScsiType.Minor)
            {
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.ESeriesMain:
                    return ChapPasswordDeviceTypes.ESeriesMain;
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.ESeriesStandby:
                    return ChapPasswordDeviceTypes.ESeriesStandby;
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.EbracketMain:
                    return ChapPasswordDeviceTypes.EBracketMain;
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.EbracketStandby:
                    return ChapPasswordDeviceTypes.EBracketStandby;
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.ExpansionUnitMain:
                    return ChapPasswordDeviceTypes.ExpansionUnitMain;
                case Ixdalin.StoreManagerUI.ISCSIDeviceType.ExpansionUnitStandby:
                    return ChapPasswordDeviceTypes.ExpansionUnitStandby;
                default:
                    return ChapPasswordDeviceTypes.RecordingCamera;
            }
        }

        private bool SetChapPassword(object dataObject, ChapPasswordDeviceTypes chapPasswordDeviceType, string chapPassword)
        {
            // Returns false without changes for a null object or a null password; an empty string
            // is still written.
            if (dataObject == null || chapPassword == null)
            {
                return false;
            }

            // Each case writes back the field the constructor read the CHAP password from, and
            // only when the value differs.
            switch (chapPasswordDeviceType)
            {
                // For the three video types, a data object of the wrong class returns false. The
                // VRM and storage cases below return true even when the object does not match.
                case ChapPasswordDeviceTypes.VideoDecoder:
                    if (dataObject is VcsDecoderDeviceDataObject vcsDecoder)
                    {
                        if (vcsDecoder.DestinationPassword != chapPassword)
                        {
                            vcsDecoder.DestinationPassword = chapPassword;
                        }

                        break;
                    }

                    return false;
                case ChapPasswordDeviceTypes.VideoEncoder:
                    if (dataObject is VcsEncoderDeviceDataObject vcsEncoder)
                    {
                        if (vcsEncoder.UserPassword != chapPassword)
                        {
                            vcsEncoder.UserPassword = chapPassword;
                        }

                        break;
                    }

                    return false;
                case ChapPasswordDeviceTypes.VideoStreamGateway:
                    if (dataObject is VcsStreamingGatewayDataObject vcsStreamingGateway)
                    {
                        if (vcsStreamingGateway.UserPassword != chapPassword)
                        {
                            vcsStreamingGateway.UserPassword = chapPassword;
                        }

                        break;
                    }

                    return false;
                case ChapPasswordDeviceTypes.Unknown:
                case ChapPasswordDeviceTypes.SecondaryVrm:
                case ChapPasswordDeviceTypes.PrimaryVrm:
                    if (dataObject is BaseVrmDataObject vrmDataObject)
                    {
                        if (vrmDataObject.ChapPassword != chapPassword)
                        {
                            vrmDataObject.ChapPassword = chapPassword;
                        }
                    }

                    break;
                case ChapPasswordDeviceTypes.RecordingCamera:
                case ChapPasswordDeviceTypes.ESeriesMain:
                case ChapPasswordDeviceTypes.ESeriesStandby:
                case ChapPasswordDeviceTypes.EBracketMain:
                case ChapPasswordDeviceTypes.EBracketStandby:
                case ChapPasswordDeviceTypes.ExpansionUnitMain:
                case ChapPasswordDeviceTypes.ExpansionUnitStandby:
                    if (dataObject is VrmStorage recordingCamera)
                    {
                        if (recordingCamera.ChapPassword != chapPassword)
                        {
                            recordingCamera.ChapPassword = chapPassword;
                        }
                    }

                    break;
                // Types without a case, which include SecondaryFailoverVrm and PrimaryFailoverVrm,
                // return false and change nothing.
                default:
                    return false;
            }

            return true;
        }
    }
}
