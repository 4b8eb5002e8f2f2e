using System;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The notice shown by an extra instance of the wizard: its content and the OK that closes it.
    /// </summary>
    public class OkDialogViewModel
    {
        public event EventHandler Cancel;

        public string Content { get; private set; }

        public void SetContent(string content)
        {
            Content = content;
        }

        public void OnOkCommand()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
