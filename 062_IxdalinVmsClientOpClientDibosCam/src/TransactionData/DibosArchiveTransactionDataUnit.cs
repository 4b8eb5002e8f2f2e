/*
 * Lets the transaction data service read transaction data from DIBOS archive content. WorksWith
 * accepts only DibosArchiveCameoContent, and that same content object is returned as the
 * ITransactionData; any other content gives null.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.TransactionDataService;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.TransactionData
{
    internal class DibosArchiveTransactionDataUnit : ITransactionDataUnit
    {
        public bool WorksWith(IPlaybackVideoCameoContent content)
        {
            return content is DibosArchiveCameoContent;
        }

        public ITransactionData TransactionData(IPlaybackVideoCameoContent content)
        {
            return content as DibosArchiveCameoContent;
        }
    }
}
