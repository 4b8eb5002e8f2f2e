/*
 * Provides an ISession implementation that never contacts a service and runs none of the
 * operations it is handed. It reports itself invalid with an empty LogId, and answers every call
 * with default values or failure. Synchronous calls return default(TResult), async calls return
 * already completed tasks, and Try variants report false.
 */
using System;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.Communication.Client;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal class NullSession<TWcfContract> : ISession<TWcfContract>
    {
        /// <summary>
        /// Always false, so any caller that checks validity treats this session as unusable.
        /// </summary>
        public bool IsSessionValid => false;

        public string LogId => string.Empty;

        public void CallOperation(Action<TWcfContract> operation)
        {
        }

        public TResult CallOperation<TResult>(Func<TWcfContract, TResult> operation)
        {
            // The operation is not invoked; default is null for reference types and zero for
            // numbers, e.g. 0 for int.
            return default;
        }

        public Task CallOperationAsync(Func<TWcfContract, Task> operation)
        {
            // Returns an already completed task; the operation is never run.
            return Task.CompletedTask;
        }

        public Task<TResult> CallOperationAsync<TResult>(Func<TWcfContract, Task<TResult>> operation)
        {
            return Task.FromResult<TResult>(default);
        }

        public TResult CallOperationWithContext<TResult, TParam>(Func<TWcfContract, TResult> operation, string headerKey, TParam value)
        {
            return default;
        }

        public Task<TResult> CallOperationWithContextAsync<TResult, TParam>(Func<TWcfContract, Task<TResult>> operation, string headerKey, TParam value)
        {
            return Task.FromResult<TResult>(default);
        }

        /// <summary>
        /// Reports no connection without attempting any.
        /// </summary>
        public bool CheckConnection()
        {
            return false;
        }

        /// <summary>
        /// Nothing to close.
        /// </summary>
        public void CloseOrAbortChannel(TimeSpan timeout)
        {
        }

        public void CloseOrAbortChannelAsynchronously()
        {
        }

        public bool TryCallOperation<TResult>(Func<TWcfContract, TResult> operation, out TResult result)
        {
            result = default;
            return false;
        }

        /// <summary>
        /// defaultResultValue is not used here: result is set to default(TResult), so passing 5 for
        /// an int still yields 0.
        /// </summary>
        public bool TryCallOperation<TResult>(Func<TWcfContract, TResult> operation, TResult defaultResultValue, out TResult result)
        {
            result = default;
            return false;
        }

        public bool TryCallOperation(Action<TWcfContract> operation)
        {
            return false;
        }

        public Task<bool> TryCallOperationAsync(Func<TWcfContract, Task> operationAsync)
        {
            return Task.FromResult(false);
        }

        public Task<(TResult result, bool succeeded)> TryCallOperationAsync<TResult>(Func<TWcfContract, Task<TResult>> operationAsync, TResult defaultResultValue = default)
        {
            // Hands back the caller's own defaultResultValue paired with false, e.g. (5, false)
            // when 5 is passed.
            return Task.FromResult<(TResult result, bool succeeded)>((defaultResultValue, false));
        }

        public Task<(TResult result, bool succeeded)> TryCallOperationWithContextAsync<TResult, TParam>(Func<TWcfContract, Task<TResult>> operation, string headerKey, TParam value)
        {
            // This overload takes no fallback value, so the tuple carries default(TResult) with
            // false.
            return Task.FromResult<(TResult result, bool succeeded)>((default, false));
        }

        public void Dispose()
        {
            // No resources are held, so disposal only tells the garbage collector to skip
            // finalization.
            GC.SuppressFinalize(this);
        }
    }
}
