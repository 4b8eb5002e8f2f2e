using Ixdalin.HostApplication.GuiHost;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// Static helper class to validate inputs.
    /// </summary>
    internal class SnmpTrapValidator
    {
        #region TextBox.Text Required Check

        /// <summary>
        /// To check whether the text box is filled or not
        /// </summary>
        /// <param name="tbx">
        /// Textbox to control
        /// </param>
        /// <param name="errorMessage">
        /// Error message while text box is empty
        /// </param>
        /// <returns>
        /// true if text box consists
        /// </returns>
        internal static bool IsTextBoxFilled(TextBox tbx, string errorMessage)
        {
            // Text made only of whitespace counts as empty.
            if (tbx.Text.Trim().Length == 0)
            {
                // Focus moves to the empty box so the user can fill it in right away.
                GuiHost.MessageBox.ShowInformation(errorMessage);
                tbx.Focus();
                return false;
            }

            return true;
        }

        #endregion

        #region Range Check

        /// <summary>
        /// To check whether the From range within To range
        /// </summary>
        /// <param name="rng1">
        /// From range of the text box
        /// </param>
        /// <param name="rng2">
        /// To range of the text box
        /// </param>
        /// <param name="errorMessage">
        /// Error message while validation
        /// </param>
        /// <returns>
        /// true if From  range within To range
        /// </returns>
        internal static bool IsRangePositive(NumericUpDown rng1, NumericUpDown rng2, string errorMessage)
        {
            // The values are cast to uint, so fractions are cut off before comparing; e.g. 5.7 and
            // 5.2 both become 5 and pass.
            if ((uint)rng1.Value > (uint)rng2.Value)
            {
                DialogResult dres = GuiHost.MessageBox.ShowExclamationOKCancel(errorMessage);

                // OK rejects the range and focuses the From field; Cancel accepts the reversed
                // range anyway.
                if (dres == DialogResult.OK)
                {
                    rng1.Focus();
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
