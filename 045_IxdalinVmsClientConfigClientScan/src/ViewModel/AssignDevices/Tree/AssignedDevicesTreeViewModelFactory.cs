/*
 * Builds tree nodes for the assigned-devices view from model objects and maps leaf nodes back to
 * their models. VRM pools, VRMs and streaming gateways become parent nodes with their own image.
 * Containers become sorted folders over their Devices. Single devices become leaf nodes whose
 * image depends on the device category. The factory passes itself to the nodes it creates, so
 * their children are built through the same mapping.
 */
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.Views;
using Ixdalin.Vms.DataModels.Collections;
using Ixdalin.Vms.DataModels.Tree;
using Ixdalin.Vms.DataModels.Tree.Imp;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AssignDevices.Tree
{
   internal class AssignedDevicesTreeViewModelFactory : ITreeViewModelFactory
   {
      #region ITreeViewModelFactory Members

      public ITreeNode CreateViewModel (object model)
      {
         AssignedVrmPool assignedVrmPool = model as AssignedVrmPool;
         if (assignedVrmPool != null)
         {
            // The parent types are tested before IAssignedDevice because they also convert to it;
            // if checked later, they would become leaf nodes.
            return new AssignedParentDeviceTreeNode (assignedVrmPool,
                                                     Resource.VrmPool,
                                                     this);
         }

         AssignedVrm assignedVrm = model as AssignedVrm;
         if (assignedVrm != null)
         {
            return new AssignedParentDeviceTreeNode (assignedVrm,
                                                     Resource.Vrm,
                                                     this);
         }

         AssignedStreamingGateway assignedStreamingGateway = model as AssignedStreamingGateway;
         if (assignedStreamingGateway != null)
         {
            return new AssignedParentDeviceTreeNode (assignedStreamingGateway,
                                                     Resource.StreamingGateway,
                                                     this);
         }


         var devices = model as Model.IAssignedDevicesContainer;
         if (devices != null)
         {
            return new DynamicSortedTreeFolder (devices.Devices, this);
         }

         var assignedDevice = model as Model.IAssignedDevice;
         if (assignedDevice != null)
         {
            return new AssignedDeviceTreeNode (assignedDevice)
            {
                  Image = Views.Util.DeviceImages.GetImage (assignedDevice.DeviceType.Category)
            };
         }

         // Unknown model types produce no node.
         return null;
      }

      public bool SupportsGetModel
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Only leaf nodes map back; parent nodes and folders return null even though parent nodes
      /// expose a Model.
      /// </summary>
      public object GetModel (ITreeNode viewModel)
      {
         AssignedDeviceTreeNode viewModelNode = viewModel as AssignedDeviceTreeNode;
         
         return viewModelNode == null ? null : viewModelNode.Model;
      }

      #endregion

   }
}
