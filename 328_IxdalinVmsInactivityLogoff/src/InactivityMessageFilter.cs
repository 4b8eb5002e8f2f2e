namespace Ixdalin.Vms.InactivityLogoff
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Watches the application's messages for the user's keyboard and mouse input and reports each as activity.
    /// </summary>
    public class InactivityMessageFilter : IMessageFilter
    {
        private const int WmKeyFirst = 0x0100;
        private const int WmKeyLast = 0x0109;
        private const int WmMouseFirst = 0x0200;
        private const int WmMouseLast = 0x020E;

        public event EventHandler Activity;

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg >= WmKeyFirst && m.Msg <= WmKeyLast) || (m.Msg >= WmMouseFirst && m.Msg <= WmMouseLast))
            {
                Activity?.Invoke(this, EventArgs.Empty);
            }

            return false;
        }
    }
}
