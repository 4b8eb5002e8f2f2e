namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// What a script is for: run by the server on events (Event, EventRuleScript), by the operator client
    /// (ClientScript), or a scriptlet shared by the others. Stored as its int value (ScriptObject.ScriptType).
    /// </summary>
    public enum ScriptType
    {
        Event = 0,
        EventRuleScript = 1,
        ClientScript = 2,
        Scriptlet = 3,
    }

    /// <summary>
    /// Language a script is written in. Stored as its int value (ScriptObject.ScriptLanguage).
    /// </summary>
    public enum ScriptLanguage
    {
        CSharp = 0,
    }

    /// <summary>
    /// How the alarm list of a user group orders incoming alarms, or whether the group ignores them.
    /// </summary>
    public enum AlarmMode
    {
        Ignore = 0,
        AlarmList = 1,
        Fifo = 2,
        Lifo = 3,
    }
}
