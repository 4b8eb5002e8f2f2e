/*
 * Source of incoming text, raised through the DataReceived event.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    public interface IDataReceiver
    {
        event DataDlgt DataReceived;
    }
}
