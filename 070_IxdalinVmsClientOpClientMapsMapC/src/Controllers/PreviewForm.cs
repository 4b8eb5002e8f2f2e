/*
 * Form for the map live preview that appears without being activated, leaving focus on the window
 * it is shown from.
 */
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Controllers
{
    internal class PreviewForm : Form
    {
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }
    }
}
