namespace Ixdalin.Vms.Core.ProgressNotificationInterface
{
    /// <summary>How far a long task is, in percent.</summary>
    public delegate void ProgressHandler(int percent);

    /// <summary>A long task that reports its progress.</summary>
    public interface IProgressNotification
    {
        event ProgressHandler Progress;
    }
}
