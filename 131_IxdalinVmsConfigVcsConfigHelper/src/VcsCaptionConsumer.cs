/*
 * Wraps a default CaptionConsumer. When a caption changes, it unwraps the tagged object to the
 * underlying data object, pushes the new name through the shared configuration control for
 * cameras, decoder channels and units, and then passes the unwrapped tag on to the default
 * consumer.
 */
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Controls.Toolkit;

using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Ixdalin.VideoSDK.GCALib;
using Ixdalin.Utilities;
using Ixdalin.VideoSDK.Device;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    public class VcsCaptionConsumer : CaptionConsumer
    {
        readonly CaptionConsumer defCaptionConsumer;
        readonly bool passCameraNamesToEncoder;

        public VcsCaptionConsumer(CaptionConsumer defaultCaptionConsumer)
        {
            defCaptionConsumer = defaultCaptionConsumer;

            // Read once, at construction, with a default of true. A later change to the setting
            // needs a new instance.
            passCameraNamesToEncoder = ConfigReader.GetBool("PassCameraNamesToEncoder", true);
        }

        #region CaptionConsumer Members

        public void Caption(object tag, string caption)
        {
            // A tree node is resolved first and a wrapper second, so a node that links to a
            // wrapper ends at the wrapped object. That unwrapped object, not the original tag, is
            // what the default consumer receives.
            ObjectRepository.Packages.Trees.LogicalTreeNode logicalTreeNode = tag as ObjectRepository.Packages.Trees.LogicalTreeNode;
            if (logicalTreeNode != null)
                tag = logicalTreeNode.LinkedObject;


            IWrapperObject wrapperObject = tag as IWrapperObject;
            if (wrapperObject != null)
                tag = wrapperObject.WrappedObject;
            // Redundant devices get no name pushed to the device, but they still reach the default
            // consumer.
            if (!(tag is IRedundantDevice))
            {
                if (tag is VcsCameraDataObject)
                {
                    VcsCameraDataObject cam = tag as VcsCameraDataObject;
                    // Cameras tied to a streaming gateway channel are not renamed on the encoder.
                    // Otherwise the name goes to the encoder's address, with the video input
                    // number narrowed to ushort.
                    if (passCameraNamesToEncoder && cam.StreamingGatewayChannel == null)
                        VcsConfigManager.ConfigManagerControl?.SetCameraName(cam.Encoder.NetworkAddress, (ushort)cam.VideoInputNumber, caption);
                }
                else if (tag is VcsDecoderChannelDataObject)
                {
                    VcsDecoderChannelDataObject decChan = tag as VcsDecoderChannelDataObject;
                    // The null-conditional call skips the push when the control is unavailable,
                    // that is, when it is not enabled or its creation failed.
                    VcsConfigManager.ConfigManagerControl?.SetMonitorName(decChan.NetworkAddress, (ushort)decChan.MonitorNumber, caption);
                }
                else if (tag is IVcsDevice || tag is BaseVrmDataObject)
                {
                    INetworkDevice device = tag as INetworkDevice;
                    VcsConfigManager.ConfigManagerControl?.SetUnitName(device.NetworkAddress, caption);
                }
            }

            // Runs on every path, so the default caption handling never depends on the device
            // push.
            defCaptionConsumer.Caption(tag, caption);
        }

        #endregion
    }
}
