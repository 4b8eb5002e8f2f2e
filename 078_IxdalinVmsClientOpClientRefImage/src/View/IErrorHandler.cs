namespace Ixdalin.Vms.Client.OpClient.RefImage.View
{
    /// <summary>Shows an error (the message) in place of a content, or to the user.</summary>
    public interface IErrorHandler
    {
        void HandleError(object context, string messageText);
    }
}
