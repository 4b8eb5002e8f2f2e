/*
 * Runs an erasure of logbook entry data through a remote service session. It first fetches the
 * text that replaces erased data, then starts the erasure job, then polls the job state every two
 * seconds and reports each state through a caller-supplied callback. All remote calls share the
 * one session read at the start, and that cached session is closed however the sequence ends. A
 * failed remote call surfaces as CommunicationException and is reported as Unknown. Cancellation
 * or a disposed object is reported as NotStarted.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookDataErasure;

namespace Ixdalin.Vms.Frontend.OpClient.LogbookSearchService
{
    public sealed class LogbookDataErasureClient : SingleSiteClient<ILogbookDataErasureService, ILogbookDataErasureClient>,
        ILogbookDataErasureClient
    {
        /// <summary>
        /// Pause between status polls while the job is Started, so each poll comes about two
        /// seconds plus one round trip after the last.
        /// </summary>
        private const int StatusPollintervalInMs = 2000;
        /// <summary>
        /// Messages for the CommunicationException thrown when a remote call fails; the observation
        /// loop catches that type and reports Unknown without passing the text on.
        /// </summary>
        private const string GetStartErasureErrorMsg =
            "Exception caught in \"StartErasure\". Please check logfile for details.";
        private const string GetErasureStatusErrorMsg =
            "Exception caught in \"GetErasureStatus\". Please check logfile for details.";
        private const string GetDataErasedTextErrorMsg =
            "Exception caught in \"GetDataErasedText\". Please check logfile for details.";

        public LogbookDataErasureClient(
            ICentralServerProxyInfo parent,
            Ixdalin.Vms.Shared.Communication.Client.IClient<ILogbookDataErasureService> client)
          : base(parent, client)
        {
        }

        public async Task EraseAndObserveStatusAsync(
            long[] logbookItemIds,
            Action<DataErasureJobState, long[], string> statusCallback,
            CancellationToken cancellationToken)
        {
            // Read once, so the text lookup, the job start and every poll use the same session,
            // which the finally block closes.
            ISession<ILogbookDataErasureService> session = this.Client.Session;
            try
            {
                // Fetched before the job starts, so a failure here reports Unknown and no erasure
                // is ever requested.
                string erasedTextReplacement =
                    await Task.Run(() => { return GetDataErasedText(session); }, cancellationToken);

                // The token only stops this work from being scheduled; once StartErasure is
                // running, cancellation does not interrupt the remote call.
                await Task.Run(() => { StartErasure(logbookItemIds, session); }, cancellationToken);

                while (true)
                {
                    DataErasureJobState state = await Task.Run(
                        () => { return GetErasureStatus(session); }, cancellationToken);

                    // Only a Finished report carries the ids and the replacement text; for
                    // example, states Started, Started, Finished give two callbacks with nulls,
                    // then one with the ids and text.
                    if (state == DataErasureJobState.Finished)
                    {
                        statusCallback(state, logbookItemIds, erasedTextReplacement);
                    }
                    else
                    {
                        statusCallback(state, null, null);
                    }

                    // Polling continues only while the state is Started; any other state,
                    // including Finished, Cancelled or Unknown, ends the loop after its callback.
                    if (state is not DataErasureJobState.Started)
                    {
                        break;
                    }

                    // Cancelling during this wait throws TaskCanceledException, which is reported
                    // as NotStarted even though the job was already started.
                    await Task.Delay(StatusPollintervalInMs, cancellationToken);
                }
            }
            catch (CommunicationException)
            {
                // Reached when any remote step fails; exception types not caught here propagate
                // after the finally block runs.
                statusCallback.Invoke(DataErasureJobState.Unknown, null, null);
            }
            catch (TaskCanceledException)
            {
                statusCallback.Invoke(DataErasureJobState.NotStarted, null, null);
            }
            catch (ObjectDisposedException)
            {
                statusCallback.Invoke(DataErasureJobState.NotStarted, null, null);
            }
            finally
            {
                // Runs after success, after a handled failure and after an unhandled exception
                // alike, so the session is released on every path.
                Client.CloseCachedSessionAsynchronously();
            }
        }

        private void StartErasure(long[] logbookItemIds, ISession<ILogbookDataErasureService> session)
        {
            // A null session skips the call without throwing; inside EraseAndObserveStatusAsync
            // this case does not arise, because GetDataErasedText has already thrown on a null
            // session.
            if (
                session != null &&
                !session.TryCallOperation(remoteService =>
                    remoteService.StartErasureOfAdditionalDataValues(logbookItemIds)
                )
            )
            {
                throw new CommunicationException(GetStartErasureErrorMsg);
            }
        }

        public DataErasureJobState GetErasureStatus(
            ISession<ILogbookDataErasureService> session)
        {
            if (session != null)
            {
                DataErasureJobState state ;
                // Unknown is the fallback passed to TryCallOperation; the state is returned only
                // when the call reports success, otherwise the method throws below.
                if (
                    session.TryCallOperation(remoteService =>
                        remoteService.GetDataErasureJobState(), DataErasureJobState.Unknown, out state
                    )
                )
                {
                    return state;
                }
            }
            throw new CommunicationException(GetErasureStatusErrorMsg);
        }

        public string GetDataErasedText(ISession<ILogbookDataErasureService> session)
        {
            // The text is returned only when the session exists and the call reports success; a
            // null session or a failed call throws instead.
            if (
                session!= null &&
                session.TryCallOperation(remoteService =>
                        remoteService.GetDataErasedTag(), null, out string erasedTextReplacement
                )
            )
            {
                return erasedTextReplacement;
            }
            throw new CommunicationException(GetDataErasedTextErrorMsg);
        }
    }
}
