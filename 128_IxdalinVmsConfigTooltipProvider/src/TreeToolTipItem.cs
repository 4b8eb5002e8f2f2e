/*
 * Builds the tooltip text for a tree node by inspecting the object stored in its Tag and appending
 * a fragment for each kind it matches: network address, friendly name or device descriptor,
 * gateway line number, and notes for warnings, required upgrades or migration. The checks are
 * independent, so one Tag can contribute several fragments in order. When no fragment is produced,
 * the default tooltip info passes through unchanged. Otherwise its text is replaced and it is
 * placed at the node's top-left on screen.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Vms.Config.DeviceFactory;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using System.Drawing;

namespace Ixdalin.Vms.Config.TooltipProvider
{
    internal class TreeToolTipItem : Infragistics.Win.IToolTipItem
    {
        private readonly bool isPowerViewerConfiguration;

        public TreeToolTipItem(bool isPowerViewerConfiguration)
        {
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
        }

        ToolTipInfo IToolTipItem.GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
        {
            // Expansion indicators also receive this item from the creation filter, but only node
            // elements get custom text.
            if (!(element is TreeNodeUIElement))
            {
                return toolTipInfoDefault;
            }

            UltraTreeNode treeNode = element.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
            if (treeNode == null)
            {
                return toolTipInfoDefault;
            }

            // Stays null unless some check below matches; string concatenation treats null as
            // empty, so later fragments still append.
            string toolTipText = null;
            if (treeNode.Tag is INetworkDevice networkDevice)
            {
                toolTipText = networkDevice.NetworkAddress;
            }

            // A VCS device may be the Tag itself or be wrapped with its parent VRM; both paths
            // resolve to the same device variable.
            if((treeNode.Tag is IVcsDevice) || ((treeNode.Tag is IVcsDeviceWithParentVrm) && ((IVcsDeviceWithParentVrm)treeNode.Tag).Device is IVcsDevice))
            {
                IVcsDevice vcsDevice = null;
                if(treeNode.Tag is IVcsDevice)
                {
                    vcsDevice = (IVcsDevice)treeNode.Tag;
                }
                if(treeNode.Tag is IVcsDeviceWithParentVrm)
                {
                    vcsDevice = (IVcsDevice)((IVcsDeviceWithParentVrm)treeNode.Tag).Device;
                }
                if(vcsDevice is EncoderDeviceDataObject)
                {
                    toolTipText += Resource.DescriptorSeparator + ((EncoderDeviceDataObject)vcsDevice).FriendlyName;
                }
                else if(vcsDevice is DecoderDeviceDataObject)
                {
                    toolTipText += Resource.DescriptorSeparator + ((DecoderDeviceDataObject)vcsDevice).FriendlyName;
                }
                else
                {
                    // Other VCS devices get a descriptor built from device type and audio flag; an
                    // empty descriptor adds nothing.
                    DeviceDescriptor deviceDescriptor = new DeviceDescriptor(vcsDevice.DeviceType, vcsDevice.HasAudio, 0);
                    string descriptor = deviceDescriptor.ToString();
                    if(descriptor.Length > 0)
                    {
                        toolTipText += Resource.DescriptorSeparator + descriptor;
                    }
                }
            }

            if(treeNode.Tag is StreamingGatewayChannelDataObject)
            {
                var channelDataObject = (StreamingGatewayChannelDataObject)treeNode.Tag;
                toolTipText += " " + string.Format(Resource.StreamingGatewayLineInfo, channelDataObject.GatewayLineNumber);
            }

            if(treeNode.Tag is IDibosDevice)
            {
                var dibosDevice = (IDibosDevice)treeNode.Tag;
                // Only the Warn state adds the warning; any other state adds nothing.
                if (dibosDevice.DibosState == DibosStateEnum.Warn)
                {
                    toolTipText += Resource.DescriptorSeparator + Resource.DibosWarning;
                }
            }

            if(treeNode.Tag is VrmStorage)
            {
                var vrmStorage = treeNode.Tag as VrmStorage;
                // Storage without an EseriesParent adds nothing.
                if(vrmStorage.EseriesParent != null)
                {
                    toolTipText += Resource.DescriptorSeparator + vrmStorage.EseriesParent.DisplayName;
                }
            }

            if (treeNode.Tag is BaseVrmDataObject)
            {
                BaseVrmDataObject vrmDataObject = (BaseVrmDataObject)treeNode.Tag;
                // Version and migration notes appear only when authentication is Ok, and an
                // upgrade requirement suppresses the migration note.
                if (vrmDataObject.CanAuthenticate == AuthenticationState.Ok)
                {
                    if (vrmDataObject.HasWrongVersion)
                    {
                        toolTipText += Resource.DescriptorSeparator + Resource.VrmUpgradeRequired;
                    }
                    else
                    {
                        // Migration is flagged only for a VrmDataObject that is not yet migrated
                        // to VRM GUIDs and has devices.
                        if (treeNode.Tag is VrmDataObject vrmDataObj
                            && !vrmDataObj.IsMigratedToUseVrmGuids && vrmDataObj.HasAnyDevices())
                        {
                            toolTipText += Resource.DescriptorSeparator + Resource.VrmConfigMigrationRequired;
                        }
                    }
                }
            }

            VcsStreamingGatewayDataObject vcsStreamingGateway = treeNode.Tag as VcsStreamingGatewayDataObject;
            if(vcsStreamingGateway != null && vcsStreamingGateway.CanAuthenticate == AuthenticationState.Ok)
            {
                // Power viewer configurations never show the gateway upgrade note.
                if(!isPowerViewerConfiguration && vcsStreamingGateway.HasWrongVersion)
                {
                    toolTipText += Resource.DescriptorSeparator + Resource.VsgUpgradeRequired;
                }
            }

            if(toolTipText != null)
            {
                toolTipInfoDefault.ToolTipText = toolTipText;
                // The element's top-left corner, in tree control coordinates, is converted to
                // screen coordinates for the tooltip position.
                toolTipInfoDefault.Location = treeNode.Control.PointToScreen(element.Rect.Location);
            }

            return toolTipInfoDefault;
        }
    }
}
