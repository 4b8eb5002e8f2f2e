/*
 * Contract for starting LUN formatting on a VRM over RCP, querying a LUN's format state, and
 * checking whether a LUN is tracked as being formatted. Both request methods return at once, and
 * results arrive only through the events. A state query ends in LunFormattingStateReceived or
 * LunFormattingStateFailed. Formatting reports through FormattingRunning, FormattingFinished or
 * FormattingFailed.
 */
using System;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public interface ILunFormatter
    {
        // starts the lun format process
        void StartFormattingAsynchronously(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId);

        //reads the lun format state
        void ReadLunFormattingStateAsynchronously(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId);

        bool IsInFormattingQueue(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId);

        event EventHandler<LunFormattingStateArgs> LunFormattingStateReceived;

        event EventHandler<LunFormattingFailedArgs> LunFormattingStateFailed;

        event EventHandler<LunFormattingFailedArgs> FormattingFailed;

        event EventHandler<LunFormattingArgs> FormattingFinished;

        event EventHandler<LunFormattingRunningArgs> FormattingRunning;

    }
}
