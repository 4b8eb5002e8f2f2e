/*
 * Works out which license feature a device counts against and how many units it uses, from its
 * device data and optional capabilities. The device type string becomes a numeric id, through the
 * translator first and by enum name otherwise. That id is packed with audio support and the
 * variant id into a descriptor for the device factory. Decoders and encoders take their channel
 * count from the capabilities when given, and from the factory otherwise. A DVR counts as one, and
 * anything else as zero with no feature set.
 */
using System;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.VideoSDK.Device;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
    {
    public class DeviceChannelsCountProvider
        {
        private readonly IAudioSupportInfoProvider audioSupportInfoProvider;
        private readonly IDeviceTypeDataTranslator deviceTypeDataTranslator;
        private readonly VcsDeviceFactory deviceFactory;

        public DeviceChannelsCountProvider(IAudioSupportInfoProvider audioSupportInfoProvider, IDeviceTypeDataTranslator deviceTypeDataTranslator, VcsDeviceFactory deviceFactory)
            {
            this.audioSupportInfoProvider = audioSupportInfoProvider;
            this.deviceTypeDataTranslator = deviceTypeDataTranslator;
            this.deviceFactory = deviceFactory;
            }

        /// <summary>
        /// Throws ArgumentNullException for a null deviceData. A null deviceCapabilities is
        /// allowed, and then every count comes from the factory and the variant id is 0.
        /// </summary>
        public LicenseFeatureCountModel GetDeviceChannelsCount(IDeviceData deviceData, GenericCapabilities deviceCapabilities)
            {
            if (deviceData == null)
                {
                throw new ArgumentNullException("deviceData");
                }

            int deviceTypeId;
            DeviceTypeData deviceTypeData;
            if (deviceTypeDataTranslator.TryGetDataByType(deviceData.DeviceType, out deviceTypeData))
                {
                deviceTypeId = deviceTypeData.Id;
                }
            else
                {
                // Falls back to the enum name. Enum.Parse throws ArgumentException when the type
                // string is not a DeviceTypeEnum name, and that exception reaches the caller.
                deviceTypeId = (int) Enum.Parse(typeof (DeviceTypeEnum), deviceData.DeviceType);
                }

            var deviceDescriptor = new DeviceDescriptor(
                deviceTypeId,
                hasAudio: audioSupportInfoProvider.SupportsAudio(deviceData),
                cpuType: deviceCapabilities != null ? deviceCapabilities.VariantId : 0);

            // The decoder check runs first, so a device that would pass both checks is counted by
            // its video outputs, not its inputs.
            if (DeviceValidationHelper.IsDecoder(deviceData.ProcessingType))
                {
                return new LicenseFeatureCountModel(LicenseFeatureType.EncoderChannel,
                    deviceCapabilities == null
                        ? deviceFactory.GetNumberOfDecoderChannels(deviceDescriptor)
                        : deviceCapabilities.NumberOfVideoOutputs);
                }

            if (DeviceValidationHelper.IsEncoder(deviceData))
                {
                bool serviceFeaturesOnly;
                return new LicenseFeatureCountModel(LicenseFeatureType.EncoderChannel,
                    deviceCapabilities == null
                        ? deviceFactory.GetNumberOfVideoInputs(deviceDescriptor, out serviceFeaturesOnly)
                        : deviceCapabilities.NumberOfVideoInputs);
                }

            if (DeviceValidationHelper.IsDvr(deviceData))
                {
                return new LicenseFeatureCountModel(LicenseFeatureType.Dvr, 1);
                }

            return new LicenseFeatureCountModel(LicenseFeatureType.NotSet, 0);
            }
        }
    }
