/*
 * Editor control for the unmonitored-sites structure node that passes a background image,
 * description text and help identifier to the StructureNodeControl base.
 */
using System;
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions {

    public class UnmonitoredSitesAdapterEditor : StructureNodeControl {

        /// <summary>
        /// Parsed with new Guid in the constructor, so it must remain a valid GUID string or
        /// construction throws.
        /// </summary>
        public const string HelpIdAsString = "{224C16D0-6E28-413B-A4ED-639C6902D5AE}" ;

        public UnmonitoredSitesAdapterEditor() : base( Properties.Resources.BackgroundUnmonitoredSites_690x400,
                                                       Properties.Resources.DescriptionForStructureNode ,
                                                      new Guid( HelpIdAsString )) {
        }

    }

}
