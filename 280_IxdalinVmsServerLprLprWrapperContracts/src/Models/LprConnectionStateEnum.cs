/*
 * Connection states of the license plate reader wrapper; Uninitialized is 0 and the default.
 */
namespace Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Models
{
    public enum LprConnectionStateEnum
    {
        Uninitialized,
        Connecting,
        Connected,
        Disconnected,
    }
}
