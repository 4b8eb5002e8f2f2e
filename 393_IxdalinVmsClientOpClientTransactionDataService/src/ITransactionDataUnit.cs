namespace Ixdalin.Vms.Client.OpClient.TransactionDataService
{
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;

    /// <summary>The transaction data of a playback content. No file calls a member of it.</summary>
    public interface ITransactionData
    {
    }

    /// <summary>Tells the transaction data of the playback contents of its kind.</summary>
    public interface ITransactionDataUnit
    {
        bool WorksWith(IPlaybackVideoCameoContent content);

        ITransactionData TransactionData(IPlaybackVideoCameoContent content);
    }
}
