/*
 * Tree node for an assigned device that holds other devices, shown as a sorted folder. It takes
 * its text from the model's DisplayName and asks the model which scanned device categories it
 * accepts. It offers its children filtered to assigned-device nodes, either directly or flattened
 * to leaves by ChildrenRecursive.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Ixdalin.Controls.Toolkit.Helper;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.DataModels.Collections;
using Ixdalin.Vms.DataModels.Tree;
using Ixdalin.Vms.DataModels.Tree.Imp;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AssignDevices.Tree
{
   internal partial class AssignedParentDeviceTreeNode : DynamicSortedTreeFolder, IAssignedParentDeviceTreeNode
   {
      private readonly IAssignedParentDevice model;

      public AssignedParentDeviceTreeNode (IAssignedParentDevice model, object image, ITreeViewModelFactory viewModelFactory)
         :this (model, null, image, viewModelFactory)
      {
      }

      protected override void Dispose (bool disposing)
      {
         // Detaches the DisplayName handler so the model stops referencing this node, then runs
         // the folder's own disposal.
         model.PropertyChanged -= OnModelPropertyChanged;
         base.Dispose (disposing);
      }

      public IAssignedDevice Model
      {
         get
         {
            return model;
         }
      }

      public bool AcceptsScannedDevices (DeviceCategory category)
      {
         return model.AcceptsDeviceCategory (category);
      }

      public bool Removeable
      {
         get
         {
            // Parent devices cannot be removed through the tree, unlike leaf nodes.
            return false;
         }
      }

      IEnumerable<IAssignedDeviceTreeNode> IAssignedParentDeviceTreeNode.Children
      {
         get
         {
            // Children that are not assigned-device nodes are left out.
            return Children.Select (node => node as IAssignedDeviceTreeNode).Where (node => node != null);
         }
      }

      /// <summary>
      /// Returns only leaf nodes, with each parent replaced by its descendants. For example, a pool
      /// holding a VRM with two devices plus one direct device yields those three devices, not the
      /// VRM. A new list is built on each call.
      /// </summary>
      public IEnumerable<IAssignedDeviceTreeNode> ChildrenRecursive
      {
         get
         {
            List<IAssignedDeviceTreeNode> recursiveChildren = new List<IAssignedDeviceTreeNode>();
            foreach (var child in ((IAssignedParentDeviceTreeNode)this).Children)
            {
               IAssignedParentDeviceTreeNode childAsParent = child as IAssignedParentDeviceTreeNode;
               if (childAsParent != null)
               {
                  recursiveChildren.AddRange (childAsParent.ChildrenRecursive);
               }
               else
               {
                  recursiveChildren.Add (child);
               }
            }

            return recursiveChildren;
         }
      }

      private void OnModelPropertyChanged (object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == AssignedDevicePropertyNames.DisplayName)
         {
            InvokePropertyChanged (TreeNodePropertyNames.Text);
         }
      }

      public override string Text
      {
         get
         {
            return model.DisplayName;
         }

         // Ignored; renaming happens only through the model.
         set
         {
         }
      }
   }
}
