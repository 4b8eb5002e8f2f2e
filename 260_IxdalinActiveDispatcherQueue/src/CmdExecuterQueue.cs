namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// A command that a <see cref="CmdExecuterQueue"/> executes.
    /// </summary>
    public interface ICmd
    {
        void Execute();
    }

    /// <summary>
    /// Executes queued commands one after another, in the order they were enqueued, on a thread of its own.
    /// </summary>
    public class CmdExecuterQueue : ActiveDispatcherQueue<ICmd>
    {
        public CmdExecuterQueue(string threadName, int maxSize, ErrorDelegate errorHandler)
            : base(threadName, maxSize, cmd => cmd.Execute(), errorHandler, new DefaultSynchronizeInvoke())
        {
        }
    }
}
