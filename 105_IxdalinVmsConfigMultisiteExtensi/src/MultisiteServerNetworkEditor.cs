/*
 * Supplies a configuration page whose empty constructor passes a background image, a description
 * text and a fixed help identifier to the StructureNodeControl base constructor.
 */
using System;
using Ixdalin.Config.ConfigClient.EditorControls;

namespace Ixdalin.Vms.Config.MultisiteExtensions
{
    ///<summary>
    /// Configuration page for the Ixdalin.Vms.Config.MsServerNetwork object type.
    ///</summary>
    public class MultisiteServerNetworkEditor : StructureNodeControl
    {
        /// <summary>
        /// Static, so every instance shares this help identifier.
        /// </summary>
        private static readonly Guid NewHelpId = new Guid("{D205A6DD-CB8F-4D52-891E-49C1C6253200}");

        public MultisiteServerNetworkEditor() : base(Resource.BackgroundServerNetwork_690x400, Resource.ServerNetworkDescription, NewHelpId)
        {
        }
    }
}
