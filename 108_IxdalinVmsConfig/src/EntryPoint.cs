using System;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.Resource;
using Ixdalin.Vms.Shared.Email;

using ObjectRepository.Packages.Smtp;

namespace Ixdalin.Vms.Config
{
   /// <summary>
   /// Entry point for the Smtp extension.
   /// </summary>
   public class EntryPoint : Ixdalin.RuntimeExtension.EntryPoint
   {
      /// <summary>
      /// Default c'tor.
      /// </summary>
      private EntryPoint()
      {
      }

      /// <summary>
      /// Get the instance of the entry point.
      /// </summary>
      /// <value>Returns instance of the entry point.</value>
      public EntryPoint Instance
      {
         get
         {
            return entryPoint;
         }
      }

      /// <summary>
      /// Entry point method.
      /// </summary>
      /// <param name="msg">incoming message.</param>
      /// <param name="data">event data.</param>
      /// <returns>Returns true if state of class instance update is desired (i.e. data was updated).</returns>
      [RxEntryPoint]
      public static bool Entry(Ixdalin.RuntimeExtension.Message msg, Object data)
      {
         // All host messages are routed through the single static instance, which dispatches to
         // OnLoad and OnUnload.
         return entryPoint.ProcessEntryPoint(msg, data);
      }

      #region [Message Handling]

      /// <summary>  
      /// Invoked then the entry point get loaded by the host.  
      /// </summary>  
      protected override bool OnLoad(Object data)
      {
         // Menus are registered before editors; both run on every load and return true to report
         // success to the host.
         RegisterMenus();
         RegisterEditors();
         return true;
      }

      /// <summary>
      /// Gets type of communication structure node from MiscDevices extension.
      /// </summary>
      /// <remarks>
      /// Remarks: It's necessary to get the type by string, because there will be a cyclic reference if i try it via typeof(CommunicationStructureNode).
      /// </remarks>
      /// <returns>Type.</returns>
      private static Type GetNodeType()
      {
         return Type.GetType("Ixdalin.Vms.Config.CommunicationStructureNode, Ixdalin.Vms.Config.DeviceTree.Extension.MiscDevices");
      }

      /// <summary>
      /// Register context menus.
      /// </summary>
      private static void RegisterMenus()
      {
         // The node type is resolved by name and may be null when that assembly cannot be loaded;
         // the adapter menu is then skipped, but the device menu below is still registered.
         Type nodeType = GetNodeType();
         if (nodeType != null)
         {
            MenuProviderFactory.MenuProvider.Add(nodeType, new SmtpAdapterMenu());
         }
         MenuProviderFactory.MenuProvider.Add(typeof(SmtpDeviceDataObject), new SmtpMenu());
      }

      /// <summary>
      /// Register editors.
      /// </summary>
      private static void RegisterEditors()
      {
         // The email client factory is fetched once at load and shared by the single registered
         // editor instance.
         IEmailClientFactory _emailClient = ServiceProvider.GetObject<IEmailClientFactory>();
         EditorProviderFactory.Instance.RegisterProvider(typeof(SmtpDeviceDataObject), new SmtpEditor(_emailClient));
      }

      /// <summary>  
      /// Invoked then the entry point get unloaded by the host.  
      /// </summary>  
      protected override bool OnUnload(Object data)
      {
         return true;
      }

      #endregion

      /// <summary>
      /// Instance of entry point.
      /// </summary>
      private static EntryPoint entryPoint = new EntryPoint();
   }

   /// <summary>
   /// Context menu shown on communication structure nodes, offering creation of a new SMTP device.
   /// </summary>
   public class SmtpAdapterMenu : MenuProvider
   {
      public SmtpAdapterMenu()
      {
      }

      #region IMenuProvider Members
      public System.Windows.Forms.Menu Menu(object o)
      {
         ContextMenu menu = new ContextMenu();
         MenuItem addSmtp = menu.MenuItems.Add(Resources.IDS_ADD_SMTPDEVICE_MENU, new EventHandler(OnAddSmtpDevice));
         // A negative merge order places this entry ahead of items with higher merge orders when
         // the context menu is merged with others.
         addSmtp.MergeOrder = -5;
         return menu;
      }
      #endregion

      private void OnAddSmtpDevice(Object sender, EventArgs e)
      {
         // Blocks the dialog once the repository already holds MaximumOfSmtpDevices (10) devices;
         // with 9 stored the tenth can still be added, with 10 the message is shown and nothing is
         // created.
         if (SmtpCheck.AmountOfSmtpDevicesInDB() >= SmtpCheck.MaximumOfSmtpDevices)
         {
            Ixdalin.HostApplication.GuiHost.MessageBox.ShowExclamation(Resources.IDS_MORE_THAN_TEN_NOT_ALLOWED);
            return;
         }
         SmtpAddDeviceForm form = new SmtpAddDeviceForm();
         form.ShowDialog();
         // Only an OK result creates a device; cancelling or closing the form leaves the
         // repository unchanged.
         if (form.DialogResult == DialogResult.OK)
         {
            ObjectRepository.ObjectBroker broker = ObjectRepository.Vms.ObjectRepositoryAccess.Latest;
            SmtpDeviceDataObject dataObject = new SmtpDeviceDataObject();
            dataObject.DisplayName = form.EnteredDisplayName;
            // The new object is added with only DisplayName set from the form; the event
            // afterwards makes menu consumers refresh so the new device can appear.
            broker.Add(dataObject);
            MenuProviderFactory.RaiseUpdateEvent();
         }
      }
   }

   /// <summary>
   /// Repository queries that enforce the device limit and name uniqueness.
   /// </summary>
   class SmtpCheck
   {
      internal const int MaximumOfSmtpDevices = 10;

      /// <summary>
      /// Check if a SMTP device already exists in DB.
      /// </summary>
      /// <param name="smtpDeviceName">Name of device to check.</param>
      /// <returns>False: device doesn't exist, true: device exists.</returns>
      internal static bool SmtpDeviceAlreadyInDB(string smtpDeviceName)
      {
         ObjectRepository.ObjectBroker broker = ObjectRepository.Vms.ObjectRepositoryAccess.Latest;
         // Matches on DisplayName against the latest repository state; any count above zero means
         // the name is taken, so duplicates already stored still report true.
         ObjectRepository.IExtent extent = broker[typeof(SmtpDeviceDataObject)].Filter("DisplayName", smtpDeviceName);
         if (extent.Count > 0)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Check how many SMTP devices already exist in DB.
      /// </summary>
      /// <returns>Count of SMTP devices.</returns>
      internal static int AmountOfSmtpDevicesInDB()
      {
         ObjectRepository.ObjectBroker broker = ObjectRepository.Vms.ObjectRepositoryAccess.Latest;
         ObjectRepository.IExtent extent = broker[typeof(SmtpDeviceDataObject)];
         // Counts every stored SmtpDeviceDataObject, regardless of name.
         return extent.Count;
      }
   }
}
