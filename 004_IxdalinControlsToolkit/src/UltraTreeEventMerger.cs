using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Merges the selection changes of a tree that follow each other within a delay into one
    /// <see cref="AfterNodeSelect"/> with the last selection.
    /// </summary>
    public class UltraTreeEventMerger
    {
        private readonly Timer timer;
        private SelectEventArgs lastSelection;
        private object lastSender;

        public UltraTreeEventMerger(UltraTree tree, int delayMilliseconds)
        {
            this.timer = new Timer { Interval = delayMilliseconds };
            this.timer.Tick += this.OnTimerTick;
            tree.AfterSelect += this.OnTreeAfterSelect;
        }

        public event AfterNodeSelectEventHandler AfterNodeSelect;

        private void OnTreeAfterSelect(object sender, SelectEventArgs e)
        {
            this.lastSender = sender;
            this.lastSelection = e;
            this.timer.Stop();
            this.timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            this.timer.Stop();
            this.AfterNodeSelect?.Invoke(this.lastSender, this.lastSelection);
        }
    }
}
