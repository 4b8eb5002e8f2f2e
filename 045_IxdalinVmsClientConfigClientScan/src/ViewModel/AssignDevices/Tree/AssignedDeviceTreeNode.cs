/*
 * Tree node for a single assigned device. It shows the model's DisplayName as its text and raises
 * a Text change whenever the model reports a DisplayName change. The node subscribes to the model
 * in its constructor, and only Dispose removes that subscription.
 */
using System;
using System.ComponentModel;
using Ixdalin.Vms.Client.ConfigClient.Scan.Views;
using Ixdalin.Vms.DataModels.Collections;
using Ixdalin.Vms.DataModels.Tree;
using Ixdalin.Vms.DataModels.Tree.Imp;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AssignDevices.Tree
{
   internal class AssignedDeviceTreeNode : BaseTreeNode, IAssignedDeviceTreeNode, IDisposable
   {
      private readonly Model.IAssignedDevice model;

      public AssignedDeviceTreeNode (Model.IAssignedDevice model)
            : base (model.DisplayName, null)
      {
         this.model = model;
         // The model's event holds a reference to this node until Dispose detaches the handler.
         this.model.PropertyChanged += OnModelPropertyChanged;
      }

      public void Dispose ()
      {
         model.PropertyChanged -= OnModelPropertyChanged;
      }

      public Model.IAssignedDevice Model
      {
         get
         {
            return model;
         }
      }

      public bool AcceptsScannedDevices (DeviceCategory category)
      {
         // A leaf node never accepts scanned devices, whatever the category.
         return false;
      }

      public bool Removeable
      {
         get
         {
            return true;
         }
      }

      private void OnModelPropertyChanged (object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == Scan.Model.AssignedDevicePropertyNames.DisplayName)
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

         // Setting Text has no effect; the text only changes through the model's DisplayName.
         set
         {
         }
      }
   }
}
