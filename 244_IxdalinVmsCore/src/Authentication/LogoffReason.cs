namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Why a session was logged off; kept in the session's authentication context.
    /// </summary>
    public enum LogoffReason
    {
        Unknown = 0
    }
}
