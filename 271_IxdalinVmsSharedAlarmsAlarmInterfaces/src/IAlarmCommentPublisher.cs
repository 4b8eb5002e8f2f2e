namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Sets the comment of an alarm.
    /// </summary>
    public interface IAlarmCommentPublisher
    {
        void PublishComment(IAlarm alarm, string comment, UserInfo userInfo);
    }

    /// <summary>
    /// Sets the comment of an alarm only for the session that handles the alarm.
    /// </summary>
    public interface ICheckingAlarmCommentPublisher
    {
        PublishCommentResult PublishComment(IAlarm alarm, string comment);

        PublishCommentResult PublishComment(IAlarm alarm, string comment, UserInfo userInfo);
    }
}
