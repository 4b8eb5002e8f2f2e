/*
 * A device-tree folder whose children are the live-only devices of the configuration it is given.
 * Extent copies that configuration's unfiltered device list into an ArrayList, sorts it by the
 * encoder interface type and returns it. The broker argument is not used for the lookup.
 */
using System.Collections;
using System.Drawing;
using log4net;
using ObjectRepository;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Shared.PowerViewer;

namespace Ixdalin.Vms.Config
{
    [VisibleInPowerViewer(isVisible: true)]
    public class LiveOnlyStructureNode : DeviceTreeStructureNode
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LiveOnlyStructureNode));

        private readonly Vms.Client.ConfigClient.ILiveOnlyDeviceConfiguration liveOnlyDeviceConfiguration;

        public LiveOnlyStructureNode(Vms.Client.ConfigClient.ILiveOnlyDeviceConfiguration liveOnlyDeviceConfiguration, string displayName, Image image)
            : base(displayName, image)
        {
            this.liveOnlyDeviceConfiguration = liveOnlyDeviceConfiguration;
        }

        public override IList Extent(ObjectBroker broker)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Extent");
            }

            ArrayList controlledObjects = new ArrayList();
            // AllDevices reads the structure object again on each call, so every Extent reflects
            // its current contents.
            foreach (var liveOnlyDevice in this.liveOnlyDeviceConfiguration.AllDevices)
            {
                controlledObjects.Add(liveOnlyDevice);
            }

            // Sorting is left to the base class helper, keyed on the encoder interface type.
            SortChildrenPerType(controlledObjects, typeof(Cctv.DeviceApi.Config.IConfigurableEncoder));

            return controlledObjects;
        }
    }
}
