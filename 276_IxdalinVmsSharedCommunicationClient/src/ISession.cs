using System;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Shared.Communication.Client
{
    /// <summary>
    /// One open channel to a service. The Call members pass exceptions on; the Try members catch
    /// communication errors and report them as false. A session that lost its connection turns
    /// invalid and stays so.
    /// </summary>
    public interface ISession<TContract> : IDisposable
    {
        bool IsSessionValid { get; }

        /// <summary>
        /// Names the session (endpoint and session number) in log lines.
        /// </summary>
        string LogId { get; }

        void CallOperation(Action<TContract> operation);

        TResult CallOperation<TResult>(Func<TContract, TResult> operation);

        Task CallOperationAsync(Func<TContract, Task> operation);

        Task<TResult> CallOperationAsync<TResult>(Func<TContract, Task<TResult>> operation);

        /// <summary>
        /// Calls the operation with the value added to the outgoing message headers under headerKey.
        /// </summary>
        TResult CallOperationWithContext<TResult, TParam>(Func<TContract, TResult> operation, string headerKey, TParam value);

        Task<TResult> CallOperationWithContextAsync<TResult, TParam>(Func<TContract, Task<TResult>> operation, string headerKey, TParam value);

        /// <summary>
        /// True when the channel is (or could be) opened.
        /// </summary>
        bool CheckConnection();

        void CloseOrAbortChannel(TimeSpan timeout);

        void CloseOrAbortChannelAsynchronously();

        bool TryCallOperation<TResult>(Func<TContract, TResult> operation, out TResult result);

        bool TryCallOperation<TResult>(Func<TContract, TResult> operation, TResult defaultResultValue, out TResult result);

        bool TryCallOperation(Action<TContract> operation);

        Task<bool> TryCallOperationAsync(Func<TContract, Task> operationAsync);

        Task<(TResult result, bool succeeded)> TryCallOperationAsync<TResult>(Func<TContract, Task<TResult>> operationAsync, TResult defaultResultValue = default);

        Task<(TResult result, bool succeeded)> TryCallOperationWithContextAsync<TResult, TParam>(Func<TContract, Task<TResult>> operation, string headerKey, TParam value);
    }
}
