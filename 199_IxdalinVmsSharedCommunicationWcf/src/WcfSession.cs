using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Communication.Client;
using log4net;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// One channel of a WcfClient. Calls go straight through the channel; a call that breaks the
    /// connection aborts the channel, so the session turns invalid and the owning client builds a
    /// new one on its next Session read. Service faults (FaultException) leave the channel alone.
    /// </summary>
    internal class WcfSession<TWcfContract> : ISession<TWcfContract>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WcfSession<TWcfContract>));

        /// <summary>
        /// A failure of the same kind on the same client is logged once per interval; the ones in
        /// between are counted and the count goes with the next line.
        /// </summary>
        private static readonly TimeSpan FailureTraceInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Namespace of the message headers the *WithContext calls add; the service reads the
        /// header by its key in this namespace.
        /// </summary>
        private const string ContextHeaderNamespace = "";

        private readonly IWcfSessionOwner parent;
        private readonly TWcfContract channel;
        private readonly string containingClientDebugName;
        private readonly TraceAccumulator traceAccumulator;
        private bool isDisposed;

        public WcfSession(IWcfSessionOwner parent, TWcfContract channel, string containingClientDebugName, TraceAccumulator traceAccumulator)
        {
            this.parent = parent;
            this.channel = channel;
            this.containingClientDebugName = containingClientDebugName;
            this.traceAccumulator = traceAccumulator;
            // E.g. "srv1:IFoo:S3: " for the third session of the process.
            LogId = string.Format("{0}S{1}: ", containingClientDebugName, SessionCounter.Next);

            ContractCommunicationObject = (ICommunicationObject)channel;
            ContractCommunicationObject.Closed += ChannelClosed;
            ContractCommunicationObject.Faulted += ChannelFaulted;
        }

        public string LogId { get; }

        /// <summary>
        /// The channel seen as a communication object (open, close, abort, state).
        /// </summary>
        protected ICommunicationObject ContractCommunicationObject { get; }

        /// <summary>
        /// Valid while not disposed, the owning client is enabled and the channel is neither
        /// faulted nor closing/closed.
        /// </summary>
        public bool IsSessionValid
        {
            get
            {
                if (isDisposed || !parent.IsClientEnabled)
                {
                    return false;
                }

                var state = ContractCommunicationObject.State;
                return state == CommunicationState.Created || state == CommunicationState.Opening || state == CommunicationState.Opened;
            }
        }

        protected virtual void ChannelClosed(object sender, EventArgs e)
        {
            Logger.Debug(LogId + "channel closed");
        }

        protected virtual void ChannelFaulted(object sender, EventArgs e)
        {
            Logger.Debug(LogId + "channel faulted");
        }

        /// <summary>
        /// Opens a channel that is not open yet; false when the session cannot be used or the open
        /// fails.
        /// </summary>
        public virtual bool CheckConnection()
        {
            try
            {
                PrepareSyncCall(new CallLogPrefix(LogId, "CheckConnection"));
                if (ContractCommunicationObject.State == CommunicationState.Created)
                {
                    ContractCommunicationObject.Open();
                }

                return ContractCommunicationObject.State == CommunicationState.Opened;
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "CheckConnection failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs before every synchronous call: throws when the session is disposed, its client is
        /// disabled or the channel is broken.
        /// </summary>
        protected virtual void PrepareSyncCall(CallLogPrefix logPrefix)
        {
            ThrowIfNotUsable(logPrefix);
        }

        /// <summary>
        /// Runs before every asynchronous call; the same checks as PrepareSyncCall.
        /// </summary>
        protected virtual Task PrepareSyncCallAsync(CallLogPrefix logPrefix)
        {
            ThrowIfNotUsable(logPrefix);
            return Task.FromResult(true);
        }

        private void ThrowIfNotUsable(CallLogPrefix logPrefix)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name, logPrefix + "the session is disposed");
            }

            if (!parent.IsClientEnabled)
            {
                throw new CommunicationException(logPrefix + "the client is disabled");
            }

            var state = ContractCommunicationObject.State;
            if (state == CommunicationState.Faulted)
            {
                throw new CommunicationObjectFaultedException(logPrefix + "the channel is faulted");
            }

            if (state == CommunicationState.Closing || state == CommunicationState.Closed)
            {
                throw new CommunicationObjectAbortedException(logPrefix + "the channel is " + state);
            }
        }

        public void CallOperation(Action<TWcfContract> operation)
        {
            Call("CallOperation", contract =>
                                  {
                                      operation(contract);
                                      return true;
                                  });
        }

        public TResult CallOperation<TResult>(Func<TWcfContract, TResult> operation)
        {
            return Call("CallOperation", operation);
        }

        public TResult CallOperationWithContext<TResult, TParam>(Func<TWcfContract, TResult> operation, string headerKey, TParam value)
        {
            return Call("CallOperationWithContext", contract =>
                                                    {
                                                        using (new OperationContextScope((IContextChannel)contract))
                                                        {
                                                            AddContextHeader(headerKey, value);
                                                            return operation(contract);
                                                        }
                                                    });
        }

        public async Task CallOperationAsync(Func<TWcfContract, Task> operation)
        {
            await CallAsync("CallOperationAsync", async contract =>
                                                  {
                                                      await operation(contract);
                                                      return true;
                                                  });
        }

        public Task<TResult> CallOperationAsync<TResult>(Func<TWcfContract, Task<TResult>> operation)
        {
            return CallAsync("CallOperationAsync", operation);
        }

        public Task<TResult> CallOperationWithContextAsync<TResult, TParam>(Func<TWcfContract, Task<TResult>> operation, string headerKey, TParam value)
        {
            return CallAsync("CallOperationWithContextAsync", contract => StartWithContext(contract, operation, headerKey, value));
        }

        public bool TryCallOperation<TResult>(Func<TWcfContract, TResult> operation, out TResult result)
        {
            return TryCallOperation(operation, default(TResult), out result);
        }

        /// <summary>
        /// On failure the result is the given default.
        /// </summary>
        public bool TryCallOperation<TResult>(Func<TWcfContract, TResult> operation, TResult defaultResultValue, out TResult result)
        {
            try
            {
                result = CallOperation(operation);
                return true;
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "TryCallOperation failed: " + e.Message);
                result = defaultResultValue;
                return false;
            }
        }

        public bool TryCallOperation(Action<TWcfContract> operation)
        {
            try
            {
                CallOperation(operation);
                return true;
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "TryCallOperation failed: " + e.Message);
                return false;
            }
        }

        public async Task<bool> TryCallOperationAsync(Func<TWcfContract, Task> operationAsync)
        {
            try
            {
                await CallOperationAsync(operationAsync);
                return true;
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "TryCallOperationAsync failed: " + e.Message);
                return false;
            }
        }

        public async Task<(TResult result, bool succeeded)> TryCallOperationAsync<TResult>(Func<TWcfContract, Task<TResult>> operationAsync, TResult defaultResultValue = default)
        {
            try
            {
                return (await CallOperationAsync(operationAsync), true);
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "TryCallOperationAsync failed: " + e.Message);
                return (defaultResultValue, false);
            }
        }

        public async Task<(TResult result, bool succeeded)> TryCallOperationWithContextAsync<TResult, TParam>(Func<TWcfContract, Task<TResult>> operation, string headerKey, TParam value)
        {
            try
            {
                return (await CallOperationWithContextAsync(operation, headerKey, value), true);
            }
            catch (Exception e)
            {
                Logger.Debug(LogId + "TryCallOperationWithContextAsync failed: " + e.Message);
                return (default(TResult), false);
            }
        }

        /// <summary>
        /// Closes an open channel within the timeout and aborts it when that fails; a zero timeout
        /// only starts the close. A channel that is not open is aborted.
        /// </summary>
        public void CloseOrAbortChannel(TimeSpan timeout)
        {
            if (timeout <= TimeSpan.Zero)
            {
                CloseOrAbortChannelAsynchronously();
                return;
            }

            var communicationObject = ContractCommunicationObject;
            if (communicationObject.State != CommunicationState.Opened)
            {
                communicationObject.Abort();
                return;
            }

            try
            {
                communicationObject.Close(timeout);
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                Logger.Debug(LogId + "closing the channel failed, aborting it: " + e.Message);
                communicationObject.Abort();
            }
        }

        public void CloseOrAbortChannelAsynchronously()
        {
            var communicationObject = ContractCommunicationObject;
            if (communicationObject.State != CommunicationState.Opened)
            {
                communicationObject.Abort();
                return;
            }

            try
            {
                communicationObject.BeginClose(ar =>
                                               {
                                                   try
                                                   {
                                                       communicationObject.EndClose(ar);
                                                   }
                                                   catch (Exception)
                                                   {
                                                       communicationObject.Abort();
                                                   }
                                               }, null);
            }
            catch (Exception)
            {
                communicationObject.Abort();
            }
        }

        /// <summary>
        /// Aborts a channel that is not closed yet, which also takes it out of its channel factory.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            var communicationObject = ContractCommunicationObject;
            communicationObject.Closed -= ChannelClosed;
            communicationObject.Faulted -= ChannelFaulted;
            if (communicationObject.State != CommunicationState.Closed)
            {
                communicationObject.Abort();
            }

            GC.SuppressFinalize(this);
        }

        private TResult Call<TResult>(string operationName, Func<TWcfContract, TResult> operation)
        {
            var logPrefix = new CallLogPrefix(LogId, operationName);
            PrepareSyncCall(logPrefix);
            try
            {
                return operation(channel);
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                HandleCallFailure(logPrefix, e);
                throw;
            }
        }

        private async Task<TResult> CallAsync<TResult>(string operationName, Func<TWcfContract, Task<TResult>> operation)
        {
            var logPrefix = new CallLogPrefix(LogId, operationName);
            await PrepareSyncCallAsync(logPrefix);
            try
            {
                return await operation(channel);
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                HandleCallFailure(logPrefix, e);
                throw;
            }
        }

        /// <summary>
        /// The header is put on the outgoing message while the call starts; the scope is left
        /// before awaiting, on the thread that made it.
        /// </summary>
        private static Task<TResult> StartWithContext<TResult, TParam>(TWcfContract contract, Func<TWcfContract, Task<TResult>> operation, string headerKey, TParam value)
        {
            using (new OperationContextScope((IContextChannel)contract))
            {
                AddContextHeader(headerKey, value);
                return operation(contract);
            }
        }

        private static void AddContextHeader<TParam>(string headerKey, TParam value)
        {
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(headerKey, ContextHeaderNamespace, value));
        }

        /// <summary>
        /// A service fault is the service's answer and keeps the channel; any other communication
        /// failure or timeout aborts it so that the next Session read of the client makes a new one.
        /// </summary>
        private void HandleCallFailure(CallLogPrefix logPrefix, Exception e)
        {
            if (e is FaultException)
            {
                Logger.Debug(logPrefix + "service fault: " + e.Message);
                return;
            }

            ContractCommunicationObject.Abort();

            int accumulatedCount;
            if (!traceAccumulator.AccumulateTrace(containingClientDebugName + e.GetType().FullName, FailureTraceInterval, out accumulatedCount))
            {
                Logger.WarnFormat("{0}call failed, channel aborted ({1} similar failures since the last report): {2}: {3}", logPrefix, accumulatedCount, e.GetType().Name, e.Message);
            }
        }
    }
}
