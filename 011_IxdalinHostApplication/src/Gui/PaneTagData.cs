/*
 * Serializable pane tag holding the pane's name and whether it has been clicked.
 */
using Infragistics.Win.UltraWinDock;
using System;

namespace Ixdalin.HostApplication.Gui
{
    [Serializable]
    internal class PaneTagData
    {
        public PaneTagData(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public bool HasBeenClicked { get; set; }
    }
}
