/*
 * Adds an entry to the context menu of the unmonitored-sites structure node that creates a new
 * site. The constructor fetches the first site structure object from the broker and throws if none
 * exists, so this menu can only be built once that object is present. The handler passes every
 * existing site's display name to the dialog. On OK, it creates a site with the trimmed name and
 * an optional description and time zone, adds it to the broker and then to the structure object.
 * The update event for the node is raised whether or not a site was added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using Application = System.Windows.Forms.Application;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Provides the Menu for UnmonitoredSitesAdapter structure
    /// </summary>
    public class UnmonitoredSitesAdapterMenu : MenuProvider
    {
        private readonly IObjectBroker objectBroker;
        private readonly UnmonitoredSiteStructureDataObject unmonitoredSiteStructureDataObject;
        /// <summary>
        /// Set by Menu and read by the handler when it raises the update event.
        /// </summary>
        private UnmonitoredSitesStructureNode unmonitoredSitesStructureNode;

        public UnmonitoredSitesAdapterMenu(IObjectBroker objectBroker)
        {
            ArgumentGuard.VerifyNullObject(objectBroker, nameof(objectBroker));

            this.objectBroker = objectBroker;

            unmonitoredSiteStructureDataObject = this.objectBroker.GetFirst<UnmonitoredSiteStructureDataObject>();

            if (unmonitoredSiteStructureDataObject is null)
            {
                throw new InvalidOperationException("Could not find instance of UnmonitoredSiteStructureDataObject in object repository.");
            }
        }

        /// <inheritdoc />
        public Menu Menu(object tag)
        {
            unmonitoredSitesStructureNode = tag as UnmonitoredSitesStructureNode;
            if(unmonitoredSitesStructureNode is null)
            {
                return null;
            }

            ContextMenu menu = new System.Windows.Forms.ContextMenu();
            menu.MenuItems.Add(Resources.MenuEntryAddUnmonitoredSite, this.OnAddNewUnmonitoredSite).MergeOrder = -5;

            return menu;
        }

        private void OnAddNewUnmonitoredSite(object sender, EventArgs e)
        {
            // Collected on every click, so the dialog also sees sites added after the menu was
            // built.
            var existingSiteNames = new List<string>();
            foreach (UnmonitoredSiteDataObject unmonitoredSite in this.objectBroker[typeof(UnmonitoredSiteDataObject)])
            {
                existingSiteNames.Add(unmonitoredSite.DisplayName);
            }

            var dialog = new AddUnmonitoredSiteForm
                             {
                                 StartPosition = FormStartPosition.CenterParent
                             };

            dialog.SetExistingSiteNames(existingSiteNames);
            dialog.ShowDialog(GuiHost.Application.MainForm);
            Application.DoEvents();
            if(dialog.DialogResult == DialogResult.OK)
            {
                var unmonitoredSiteName = dialog.SiteName.Trim();
                var unmonitoredSiteDataObject = new UnmonitoredSiteDataObject
                                                    {
                                                        DisplayName = unmonitoredSiteName,
                                                    };

                // A blank or whitespace-only description leaves the site's Description at its
                // default.
                if (!string.IsNullOrWhiteSpace(dialog.SiteDescription))
                {
                    unmonitoredSiteDataObject.Description = dialog.SiteDescription;
                }

                if (dialog.TimeZoneInfo != null)
                {
                    // Only the time zone's Id is stored on the site.
                    unmonitoredSiteDataObject.TimeZoneInfoId = dialog.TimeZoneInfo.Id;
                }

                // The site enters the broker first and is then linked into the structure object.
                this.objectBroker.Add(unmonitoredSiteDataObject);
                this.unmonitoredSiteStructureDataObject.AddSite(unmonitoredSiteDataObject);
            }

            // Raised on every close of the dialog, including cancel.
            MenuProviderFactory.RaiseUpdateEvent(unmonitoredSitesStructureNode);
        }
    }
}
