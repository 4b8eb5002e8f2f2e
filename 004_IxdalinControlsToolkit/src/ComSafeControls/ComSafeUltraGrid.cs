/*
 * Guards the grid's painting against reentry: a paint request that arrives while another is still
 * running is logged and dropped.
 */
using log4net;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit.ComSafeControls
{
    /// <summary>
    /// Extends the <see cref="UltraGrid"/> control to prevent reentrant calls to the <see cref="UltraGrid.OnPaint"/> method.
    /// </summary>
    public class ComSafeUltraGrid : UltraGrid
    {
        /// <summary>
        /// True only while base.OnPaint runs on this instance.
        /// </summary>
        private bool painting;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComSafeUltraGrid));

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            if (painting)
            {
                Logger.Info("Aborting reentrant paint request");
                return;
            }

            try
            {
                painting = true;
                base.OnPaint(pe);
            }
            finally
            {
                // Reset in finally, so a base paint that throws cannot leave every later paint
                // blocked.
                painting = false;
            }
        }
    }
}
