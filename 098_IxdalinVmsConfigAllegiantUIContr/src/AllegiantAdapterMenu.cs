/*
 * Supplies a context menu item that imports an Allegiant device from an .Alg file into the object
 * repository. Choosing the item first asks the IAllegiantProxy service whether Allegiant is
 * available, then lets the user pick a file and passes it to Execute. Execute registers the file
 * as a resource, loads it into AllegiantData and initializes the proxy with it. It then creates an
 * AllegiantDataObject and fills its cameras and outputs from the proxy's configuration, sending
 * duplicate camera logical numbers to a dialog. The broker and the logical number service are
 * static fields, so every instance shares them.
 */
using System;
using Ixdalin.Controls.Toolkit;
using System.Windows.Forms;
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using log4net;
using ObjectRepository.Vms;

using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.Matrix;
using Ixdalin.Vms.Core.Allegiant;

namespace Ixdalin.Vms.Config.AllegiantUIControls
{
    public partial class AllegiantAdapterMenu : MenuProvider
    {
        private static ILog logger = LogManager.GetLogger(typeof(AllegiantAdapterMenu));
        private OpenFileDialog openFileDialog1;
        /// <summary>
        /// Read once, when the type initializes, and used for every repository lookup and add in
        /// this class.
        /// </summary>
        private static ObjectBroker broker = ObjectRepositoryAccess.Latest;
        /// <summary>
        /// Consulted only when assigning GartevoLogicalNumber to imported monitors.
        /// </summary>
        private static ILogicalNumbers logicalNumberService = new LogicalNumbers();

        private static ILogicalNumbers GetLogicalNumberService()
        {
            return logicalNumberService;
        }

        public System.Windows.Forms.Menu Menu(object o)
        {
            // A new menu is built on each call, so the enabled state reflects the repository at
            // the moment the menu opens.
            ContextMenu result = new ContextMenu();

            var miAdd = result.MenuItems.Add(Resources.IDS_MENU_ADDALLEGIANTDEVICE, new EventHandler(OnAddAllegiantDevice));
            // A negative merge order places this item ahead of items with higher merge orders when
            // menus are merged.
            miAdd.MergeOrder = -5;
            // The item is disabled once any AllegiantDataObject exists, so this menu can add only
            // one Allegiant device.
            miAdd.Enabled = !(broker[typeof(AllegiantDataObject)].Exists());


            return result;
        }

        /// <summary>
        /// Any exception while resolving or querying the proxy is logged and treated the same as
        /// "not available".
        /// </summary>
        private bool IsAllegiantInstalled()
        {
            bool isAvailable = false;
            try
            {
                var allegiantProxy = IoCServiceProvider.ServiceProvider.GetObject<IAllegiantProxy>();
                isAvailable = allegiantProxy.IsAllegiantAvailable();
            }
            catch (Exception e)
            {
                logger.Error("Exception while checking for available AllegiantProxy!", e);
            }

            return isAvailable;
        }

        void OnAddAllegiantDevice(object sender, EventArgs e)
        {
            // Check if Allegiant is installed and functioing
            if (IsAllegiantInstalled() == false)
            {
                MessageBox.ShowError(Resources.NO_ALLEGIANT_INSTALLED);
                return;
            }

            // A fresh dialog is created on each use and kept in the field.
            openFileDialog1 = new OpenFileDialog();

            openFileDialog1.DefaultExt = "Alg";
            openFileDialog1.Filter = Resources.IDS_ALLEG_FILEDESC + "(*.Alg)|*.Alg";

            openFileDialog1.ReadOnlyChecked = true;

            // External wrapper is located in the startup directory.
            openFileDialog1.InitialDirectory = Application.StartupPath;
            // With this set, the dialog itself refuses file names that do not exist.
            openFileDialog1.CheckFileExists = true;

            // Present file dialog
            DialogResult result = openFileDialog1.ShowDialog();
            if (DialogResult.OK == result)
            {
                Execute(openFileDialog1.FileName);
            }
        }

        private void Execute(string fileName)
        {
            // A missing file ends the import without any message.
            if (!File.Exists(fileName))
            {
                return;
            }

            // Flush all events, since we are not out of creation mode yet,
            // so preventing to enter a loop from which we can't return without errors.
            Application.DoEvents();

            FileInfo fi;

            // The FileInfo constructor throws on malformed paths; that error is shown and logged,
            // and nothing has been added to the repository at this point.
            try
            {
                fi = new FileInfo(fileName);
            }
            catch (Exception ex)
            {
                LogAndShowError(Resources.IDS_ALLEG_INIT_ERROR, Resources.IDS_ALLEG_ERRORMESSAGE, ex);
                return;
            }

            Guid allegiantResourceId = AddAllegiantFile(fi);
            // An empty Guid from AddAllegiantFile stops the import before any device object is
            // created.
            if (allegiantResourceId.Equals(Guid.Empty))
            {
                return;
            }

            // The data object is sized from the file's name and length, then filled from the same
            // file.
            AllegiantData allegiantData = new AllegiantData(fi.Name, fi.Length);
            allegiantData.ReadFromFile(fi);

            Cursor.Current = Cursors.WaitCursor;

            IAllegiantProxy allegiantProxy;
            bool initialized;
            try
            {
                allegiantProxy = IoCServiceProvider.ServiceProvider.GetObject<IAllegiantProxy>();
                // Both an exception and a false result report IDS_ALLEG_INIT_ERROR_SOFTWARE; only
                // the exception path also appends the exception text.
                initialized = allegiantProxy.InitializeProxy(allegiantData, allegiantResourceId);
            }
            catch (Exception ex)
            {
                LogAndShowError(Resources.IDS_ALLEG_INIT_ERROR_SOFTWARE, Resources.IDS_ALLEG_ERRORMESSAGE, ex);
                return;
            }

            if (!initialized)
            {
                MessageBox.ShowError(Resources.IDS_ALLEG_INIT_ERROR_SOFTWARE);
                logger.Error(Resources.IDS_ALLEG_INIT_ERROR_SOFTWARE);
                return;
            }

            AllegiantDataObject allegiantDataObject = new AllegiantDataObject();
            // The device links to the resource object that was registered under
            // allegiantResourceId.
            allegiantDataObject.AllegiantResource = (ObjectRepository.Packages.Resources.AllegiantResourceDataObject)broker.GetObjectById(allegiantResourceId);
            allegiantDataObject.DisplayName = Resources.IDS_ALLEG_DEVICE_DISPLAYNAME;
            broker.Add(allegiantDataObject);

            // The duplicate list is static, so it is cleared first to keep entries from an earlier
            // import from carrying over.
            HandleDuplicateLogicalNumbers.ClearDuplicateList();

            // Cameras in reverse order to achive same LN in configuration client as in IUS. 
            // Because of the IUS solution is made by adding each new item at 0 index of a List<>.
            IControllableConfigItem[] cameras = allegiantProxy.GetCameraConfiguration();
            // For example, three cameras are visited at indices 2, 1 and then 0.
            for (int i = cameras.Length - 1; i >= 0; i--)
            {
                IControllableConfigItem camera = cameras[i];
                // Entries whose logical number is zero or negative are skipped entirely.
                if (camera.LogicalNr > 0)
                {
                    AllegiantCameraDataObject camObj = new AllegiantCameraDataObject();
                    // The camera is added to the broker before its name and numbers are set.
                    broker.Add(camObj);
                    String displayName = camera.Name;
                    if (displayName.Length == 0)
                    {
                        // For example, an unnamed camera with logical number 12 becomes
                        // DEFAULT_CAMERA_NAME followed by " 12".
                        displayName = Resources.DEFAULT_CAMERA_NAME + " " + camera.LogicalNr;
                    }
                    camObj.DisplayName = displayName;
                    camObj.PhysicalNumber = camera.PhysicalNr;
                    camObj.IsDomeCamera = camera.IsControllable;

                    try
                    {
                        allegiantDataObject.Cameras.Add(camObj);
                        // An exception from either the collection add or this call is treated as a
                        // clash with an existing logical number.
                        camObj.SetNewLogicalNumber(camera.LogicalNr);
                    }
                    catch (Exception)
                    {
                        // The duplicates are registered and resolved in the next step by HandleDuplicateLogicalNumbers dialog.
                        ObjectRepository.Packages.Vms.CameraDataObject existingCamera = ObjectRepository.Packages.Vms.CameraDataObject.FindLogicalNumber(broker, camera.LogicalNr);
                        // The new camera receives the next free number, and the pair is recorded
                        // so the user can swap the numbers later.
                        ObjectRepository.Packages.Vms.CameraDataObject.SetLogialNumberToNextFreeNumber(broker, camObj);
                        HandleDuplicateLogicalNumbers.RegisterDuplicate(camObj, existingCamera);
                    }
                }
            }

            // The dialog appears only if at least one clash was recorded, and SwitchFailed is
            // checked only when the user confirms with OK.
            if (HandleDuplicateLogicalNumbers.HasDuplicates)
            {
                HandleDuplicateLogicalNumbers hdln = new HandleDuplicateLogicalNumbers();
                if (hdln.ShowDialog() == DialogResult.OK)
                {
                    if (hdln.SwitchFailed)
                    {
                        MessageBox.ShowError(Resources.LogicalNumberSwitchFailed);
                    }
                }
            }

            // Monitors keep the proxy's order, unlike cameras, and are added only to the device's
            // Outputs.
            IConfigItem[] monitors = allegiantProxy.GetMonitorConfiguration();

            foreach (IConfigItem monitor in monitors)
            {
                if (monitor.LogicalNr > 0)
                {
                    AllegiantMonitorDataObject monObj = new AllegiantMonitorDataObject();
                    String displayName = monitor.Name;
                    if (displayName.Length == 0)
                    {
                        displayName = Resources.DEFAULT_MONITOR_NAME + " " + monitor.LogicalNr;
                    }
                    monObj.DisplayName = displayName;
                    monObj.LogicalNumber = monitor.LogicalNr;
					// The Allegiant number is reused as GartevoLogicalNumber when the service
					// finds no holder for it. Otherwise the next number is taken; for example, if
					// 5 is already in use, monitor 5 gets Next.
					if (GetLogicalNumberService().Find(monObj.LogicalNumber) == null)
					{
						monObj.GartevoLogicalNumber = monObj.LogicalNumber;
					}
					else
					{
						monObj.GartevoLogicalNumber = GetLogicalNumberService().Next;
					}

					monObj.PhysicalNumber = monitor.PhysicalNr;
                    // Imported outputs start with no assigned encoder and with AutoMotion usage.
                    monObj.AllegiantAssignedEncoder = null;
                    monObj.AllegiantOutputUsage = Usage.AutoMotion;
                    allegiantDataObject.Outputs.Add(monObj);
                }
            }
            // Raised once, after every camera and monitor has been added.
            MenuProviderFactory.RaiseUpdateEvent();
        }

        private static void LogAndShowError(String firstLine, String secondLine, Exception ex)
        {
            // The message has the form "first\nsecond\nexception message". The second line is left
            // out only when it equals String.Empty, and the same text is both shown and logged.
            String sErrorInfo = firstLine + "\n";
            if (secondLine != String.Empty)
            {
                sErrorInfo += secondLine + "\n";
            }
            sErrorInfo += ex.Message;
            
            MessageBox.ShowError(sErrorInfo);
            logger.Error(sErrorInfo);
        }

        private static byte[] GetData(string filePath)
        {
            // The buffer is sized from the stream length, so the whole file is returned in a
            // single read.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            byte[] buffer = r.ReadBytes((int)fs.Length);

            r.Close();
            fs.Close();
            return buffer;
        }
    }
}
