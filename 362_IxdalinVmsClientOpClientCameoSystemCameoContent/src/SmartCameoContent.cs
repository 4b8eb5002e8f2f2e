namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System.Windows.Forms;

    /// <summary>
    /// A cameo content that shows its own control.
    /// </summary>
    public class SmartCameoContent
    {
        /// <summary>The control the content shows (null before it is made).</summary>
        public Control Control { get; protected set; }
    }
}
