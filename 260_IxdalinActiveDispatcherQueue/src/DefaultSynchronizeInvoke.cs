using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// Runs every delegate at once on the calling thread, so a queue using it calls its callback
    /// on the queue's own thread.
    /// </summary>
    public class DefaultSynchronizeInvoke : ISynchronizeInvoke
    {
        public bool InvokeRequired
        {
            get { return false; }
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            var completion = new TaskCompletionSource<object>();
            try
            {
                completion.SetResult(Invoke(method, args));
            }
            catch (Exception ex)
            {
                completion.SetException(ex);
            }

            return completion.Task;
        }

        public object EndInvoke(IAsyncResult result)
        {
            return ((Task<object>)result).GetAwaiter().GetResult();
        }

        public object Invoke(Delegate method, object[] args)
        {
            try
            {
                return method.DynamicInvoke(args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The delegate's own exception is passed on, not the reflection wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
