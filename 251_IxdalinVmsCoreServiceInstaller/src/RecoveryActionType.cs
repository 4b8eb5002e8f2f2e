/*
 * Lists recovery actions with explicit values, from None (0) to RunCommand (3).
 */
namespace Ixdalin.Vms.Core.ServiceInstaller
{
    public enum RecoveryActionType
    {
        None = 0,

        Restart = 1,

        Reboot = 2,

        RunCommand = 3
    }
}
