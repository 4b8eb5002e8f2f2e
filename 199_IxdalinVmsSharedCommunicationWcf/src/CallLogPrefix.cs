namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// Prefix of the log lines of one call on a session: the session's log id, a process-wide call
    /// number and the operation, e.g. "srv1:IFoo:S3: #17 CheckConnection: ".
    /// </summary>
    internal class CallLogPrefix
    {
        private readonly string text;

        public CallLogPrefix(string logId, string operationName)
        {
            CallNumber = WcfCallCounter.Next;
            text = string.Format("{0}#{1} {2}: ", logId, CallNumber, operationName);
        }

        public long CallNumber { get; }

        public override string ToString()
        {
            return text;
        }
    }
}
