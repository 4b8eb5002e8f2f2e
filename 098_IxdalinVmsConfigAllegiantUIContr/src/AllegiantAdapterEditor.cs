/*
 * Builds a structure node editor whose only content is what it hands to the StructureNodeControl
 * base: a bitmap resource, an Allegiant description string and a fixed Guid.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Config.ConfigClient.EditorControls;

namespace Ixdalin.Vms.Config.AllegiantUIControls {
    public class AllegiantAdapterEditor : StructureNodeControl {
        public AllegiantAdapterEditor() :
            base(Resources.GetBitmap("AllegiantAdapterEditor"),Resources.IDS_ALLEGIANT_DESCRIPTION, new Guid("{D8267FC7-5070-4756-B119-B037416FE56B}")) {
            
        }
    }
}
