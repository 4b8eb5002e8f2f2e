/*
 * Handler pair whose signatures match the state-query events of ILunFormatter: one for a state
 * reply and one for its failure.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public interface ILunFormatterStateSubscriber
    {
        void OnLunFormattingStateReceived(object sender, LunFormattingStateArgs e);
        void OnLunFormattingStateFailed(object sender, LunFormattingFailedArgs e);
    }
}
