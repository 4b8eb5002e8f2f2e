namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog
{
    /// <summary>A password being edited in a dialog.</summary>
    public class PasswordEditModel
    {
        public string Password { get; set; }
    }
}
