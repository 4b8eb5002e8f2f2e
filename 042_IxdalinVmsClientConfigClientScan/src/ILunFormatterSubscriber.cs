/*
 * Handlers whose signatures match the FormattingRunning, FormattingFinished and FormattingFailed
 * events of ILunFormatter, one for each formatting outcome.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public interface ILunFormatterSubscriber
    {
        void OnLunFormatterRunning(object sender, LunFormattingRunningArgs e);

        void OnLunFormatterFinished(object sender, LunFormattingArgs e);

        void OnLunFormatterFailed(object sender, LunFormattingFailedArgs e);
    }
}
