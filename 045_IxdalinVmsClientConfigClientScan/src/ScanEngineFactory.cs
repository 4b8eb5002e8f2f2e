using System;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation;
using ObjectRepository;
using ObjectRepository.Packages;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Starts a network scan for one device category: the Video API's device detector reports what answers, the
    /// category's filter sorts out other devices, VRMs and VBrick encoders get their extra data, and the results
    /// go to the consumer on the given context. Disposing the engine stops the scan.
    /// </summary>
    internal class ScanEngineFactory : IScanEngineFactory
    {
        private readonly IObjectBroker broker;

        public ScanEngineFactory(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public IDisposable Create(DeviceCategory deviceCategory, Type targetType, IScanResultConsumer consumer, SynchronizationContext context)
        {
            var augmentor = new MultiDeviceDataAugmentor(new IDeviceDataAugmentor[] { new VrmDataAugmentor(), new VBrickEncoderDataAugmentor() });
            return new ScanResultProvider(new DeviceDetector(), new CategorizedDeviceFilter(deviceCategory), consumer, context, augmentor, null,
                PowerViewerInformationProvider.IsPowerViewerConfiguration(broker), deviceCategory);
        }
    }
}
