namespace Ixdalin.Vms.InactivityLogoff
{
    /// <summary>
    /// An application that logs its user off itself when the inactivity time has run out.
    /// </summary>
    public interface IInactivityApplicationHandler
    {
        void LogoffDueToInactivity();
    }
}
