/*
 * Adds an import entry to the context menu of the unmonitored-sites structure node. Choosing the
 * entry reads device rows from a file through CsvFileHandler. It then hands those rows to
 * UnmonitoredSitesCreator, together with a callback for information messages and the power viewer
 * flag. Menu stores the node for the handler, and the handler raises the update event for it only
 * when the creator reports a change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Provides the menu for Unmonitored Site Structure
    /// </summary>
    internal class UnmonitoredSiteImportConfigurationMenu : MenuProvider
    {
        private UnmonitoredSitesStructureNode unmonitoredSitesStructureNode;

        private readonly UnmonitoredSitesCreator unmonitoredSitesCreator;
        /// <summary>
        /// Determined once in the constructor from the broker and passed unchanged to every import.
        /// </summary>
        private readonly bool IsPowerViewer;

        private readonly CsvFileHandler csvFileHandler = new CsvFileHandler();

        public UnmonitoredSiteImportConfigurationMenu(IObjectBroker objectBroker)
        {
            this.unmonitoredSitesCreator = new UnmonitoredSitesCreator(objectBroker);
            this.IsPowerViewer = PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker);
        }

        /// <inheritdoc />
        public Menu Menu(object tag)
        {
            this.unmonitoredSitesStructureNode = tag as UnmonitoredSitesStructureNode;
            if (this.unmonitoredSitesStructureNode == null)
            {
                return null;
            }

            ContextMenu menu = new System.Windows.Forms.ContextMenu();
            menu.MenuItems.Add(Resources.MenuEntryImportUmnonitoredSiteConfiguration, this.OnImportSitesConfiguration).MergeOrder = -5;

            return menu;
        }

        private void OnImportSitesConfiguration(object sender, EventArgs e)
        {
            IList<UnmonitoredSiteDeviceRawData> unmonitoredSiteDeviceRawDatas;
            // A false result ends the handler before the cursor or any data is touched.
            if (!this.csvFileHandler.ImportFile(out unmonitoredSiteDeviceRawDatas))
            {
                return;
            }

            // Saved so the finally block restores the previous cursor even if creating the objects
            // throws.
            var currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The creator reports problems through the asynchronous message callback, and its
                // result tells whether anything in the repository changed.
                var anyChange = this.unmonitoredSitesCreator.CreateDataObjects(unmonitoredSiteDeviceRawDatas, MessageBox.BeginInvokeShowInformation, this.IsPowerViewer);
                if (anyChange)
                {
                    MenuProviderFactory.RaiseUpdateEvent(this.unmonitoredSitesStructureNode);
                }
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
        }
    }
}
