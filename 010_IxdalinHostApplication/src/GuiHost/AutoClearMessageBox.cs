namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A message the caller does not wait for: it is shown with an OK button on the GUI thread and goes away when
    /// the user clears it, while the caller goes on.
    /// </summary>
    public class AutoClearMessageBox : MessageBox
    {
        protected AutoClearMessageBox()
        {
        }

        public static void ShowOkOnly(string text)
        {
            BeginInvokeShowInformation(text);
        }
    }
}
