/*
 * A grid view for recordings, with separate data and view refreshes and a click event for quality
 * levels.
 */
using System;

namespace Ixdalin.Vms.Config
{
    internal interface IRecordingGridView : IGridView
    {
        void UpdateData();
        void UpdateView();
        event EventHandler QualityLevelsClick;
    }
}
