namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// A view model that holds a piece of content (e.g. a message) its view shows.
    /// </summary>
    public interface IContentHolder
    {
        object GetContent();

        void SetContent(object content);
    }
}
