/*
 * Drives the dome lock manager against a scripted reservation broker, reached through a minimal
 * client and session. Requests and finishes call their callbacks before returning, so their
 * results arrive within the manager's call. Continuations are only queued, and the test completes
 * one when it wants the renewal's answer. The tests record what the manager reports through
 * LockDomeResultAvailable and what the broker was asked for.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Services.DomeReservation;
using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;
using Xunit;

namespace Ixdalin.Tests.DomeServices
{
    public class DomeResourceManagerTests
    {
        /// <summary>
        /// Both tests lock this dome, and its object id is the Resource in every scripted result.
        /// </summary>
        private static readonly InstanceId Dome = new InstanceId(Guid.NewGuid(), Guid.NewGuid());

        [Fact]
        public void ALockedDomeIsRenewedWithItsTokenAndUnlockingTheLastDomeFinishesItAndClosesTheSession()
        {
            var broker = new Broker();
            var client = new Client(broker);
            var manager = new DomeResourceManager(client);
            var results = new List<PtzLockResultAvailableEventArgs>();
            manager.LockDomeResultAvailable += (s, e) => results.Add(e);
            var token = new ReservationToken(Guid.NewGuid());
            // The answer must be set before locking, because the request completes inside
            // LockDomeAsynchronously.
            broker.RequestAnswer = Result(ReservationResultType.Reserved, token, null);

            manager.LockDomeAsynchronously(Dome);

            // A Reserved answer gives one locked result and, at once, one pending renewal carrying
            // the reserved token.
            Assert.True(Assert.Single(results).IsLocked);
            Assert.Equal(token, Assert.Single(broker.Continued).Token);

            manager.UnLockDomeAsynchronously(Dome);

            // Unlocking the only locked dome finishes its reservation with that token and closes
            // the cached session exactly once.
            Assert.Equal(token, Assert.Single(broker.Finished));
            Assert.Equal(1, client.SessionClosings);
        }

        [Fact]
        public void ARenewalAnsweredForAnotherOwnerReportsTheLockAsRevokedAndDropsTheDome()
        {
            var broker = new Broker();
            var manager = new DomeResourceManager(new Client(broker));
            var results = new List<PtzLockResultAvailableEventArgs>();
            manager.LockDomeResultAvailable += (s, e) => results.Add(e);
            var token = new ReservationToken(Guid.NewGuid());
            broker.RequestAnswer = Result(ReservationResultType.Reserved, token, null);
            manager.LockDomeAsynchronously(Dome);

            // ContinueAnswer is read when the continuation is ended, so it must be set before the
            // pending renewal is completed.
            broker.ContinueAnswer = Result(ReservationResultType.Denied, ReservationToken.EmptyToken, "operator2");
            broker.Continued[0].Complete();

            // results[0] is the lock, and results[1] is the report from the denied renewal.
            var revoked = results[1];
            Assert.False(revoked.IsLocked);
            Assert.True(revoked.IsRevoked);
            Assert.Equal("operator2", revoked.OwnerName);
            Assert.Contains("operator2", revoked.Message);
            // No further renewal was queued after the denial.
            Assert.Single(broker.Continued);

            manager.UnLockDomeAsynchronously(Dome);
            // The dome was dropped on denial, so unlocking it finishes no reservation.
            Assert.Empty(broker.Finished);
        }

        private static ReservationResult Result(ReservationResultType type, ReservationToken token, string owner)
        {
            // Resource is always the test dome's object id, and OwnerName is null except in the
            // denial.
            return new ReservationResult { ResultType = type, ReservationToken = token, Resource = Dome.ObjectId, OwnerName = owner };
        }

        /// <summary>
        /// An IAsyncResult that is complete from the start. It carries only the caller's state and
        /// has no wait handle, so completion is signalled only through the callback.
        /// </summary>
        private sealed class Done : IAsyncResult
        {
            public Done(object state) { AsyncState = state; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => null;
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

        /// <summary>Answers requests and finishes at once; a continuation waits until the test completes it.</summary>
        private sealed class Broker : IDomeReservationBroker
        {
            /// <summary>
            /// The End methods return these fields as they are when called, so changing a field
            /// changes the answer to later calls only.
            /// </summary>
            public ReservationResult RequestAnswer;
            public ReservationResult ContinueAnswer;
            /// <summary>
            /// Renewals waiting for Complete, in the order they were begun.
            /// </summary>
            public readonly List<Pending> Continued = new List<Pending>();
            /// <summary>
            /// Tokens of every finish request, in order.
            /// </summary>
            public readonly List<ReservationToken> Finished = new List<ReservationToken>();

            public sealed class Pending
            {
                public ReservationToken Token;
                public AsyncCallback Callback;
                public object State;
                /// <summary>
                /// Calls the stored callback with a completed result that carries the stored state.
                /// </summary>
                public void Complete() => Callback(new Done(State));
            }

            public IAsyncResult BeginRequestDomeReservation(Guid resourceId, AsyncCallback callback, object asyncState)
            {
                var ar = new Done(asyncState);
                callback(ar);
                return ar;
            }

            public ReservationResult EndRequestDomeReservation(IAsyncResult result) => RequestAnswer;

            public IAsyncResult BeginContinueDomeReservation(ReservationToken reservationToken, AsyncCallback callback, object asyncState)
            {
                Continued.Add(new Pending { Token = reservationToken, Callback = callback, State = asyncState });
                return new Done(asyncState);
            }

            public ReservationResult EndContinueDomeReservation(IAsyncResult result) => ContinueAnswer;

            public IAsyncResult BeginFinishDomeReservation(ReservationToken reservationToken, AsyncCallback callback, object asyncState)
            {
                Finished.Add(reservationToken);
                var ar = new Done(asyncState);
                callback(ar);
                return ar;
            }

            public bool EndFinishDomeReservation(IAsyncResult result) => true;
        }

        private sealed class Client : IClient<IDomeReservationBroker>
        {
            private readonly Session session;
            /// <summary>
            /// Counts calls to CloseCachedSessionAsynchronously; the first test expects exactly
            /// one.
            /// </summary>
            public int SessionClosings;

            public Client(IDomeReservationBroker broker) { session = new Session(broker); }
            public bool IsClientEnabled { get; set; } = true;
            /// <summary>
            /// Always the same session, over the broker given to the constructor.
            /// </summary>
            public ISession<IDomeReservationBroker> Session => session;
            public void CloseCachedSessionAsynchronously() => SessionClosings++;
            public void Dispose() { }
        }

        private sealed class Session : ISession<IDomeReservationBroker>
        {
            private readonly IDomeReservationBroker broker;
            public Session(IDomeReservationBroker broker) { this.broker = broker; }
            public bool IsSessionValid => true;
            public string LogId => "test";
            /// <summary>
            /// Operations run at once on the broker, on the caller's thread.
            /// </summary>
            public void CallOperation(Action<IDomeReservationBroker> operation) => operation(broker);
            public TResult CallOperation<TResult>(Func<IDomeReservationBroker, TResult> operation) => operation(broker);
            /// <summary>
            /// The async, context and Try variants throw NotSupportedException, so any use of them
            /// by the manager makes a test fail.
            /// </summary>
            public Task CallOperationAsync(Func<IDomeReservationBroker, Task> operation) => throw new NotSupportedException();
            public Task<TResult> CallOperationAsync<TResult>(Func<IDomeReservationBroker, Task<TResult>> operation) => throw new NotSupportedException();
            public TResult CallOperationWithContext<TResult, TParam>(Func<IDomeReservationBroker, TResult> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public Task<TResult> CallOperationWithContextAsync<TResult, TParam>(Func<IDomeReservationBroker, Task<TResult>> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public bool CheckConnection() => true;
            public void CloseOrAbortChannel(TimeSpan timeout) { }
            public void CloseOrAbortChannelAsynchronously() { }
            public bool TryCallOperation<TResult>(Func<IDomeReservationBroker, TResult> operation, out TResult result) => throw new NotSupportedException();
            public bool TryCallOperation<TResult>(Func<IDomeReservationBroker, TResult> operation, TResult defaultResultValue, out TResult result) => throw new NotSupportedException();
            public bool TryCallOperation(Action<IDomeReservationBroker> operation) => throw new NotSupportedException();
            public Task<bool> TryCallOperationAsync(Func<IDomeReservationBroker, Task> operationAsync) => throw new NotSupportedException();
            public Task<(TResult result, bool succeeded)> TryCallOperationAsync<TResult>(Func<IDomeReservationBroker, Task<TResult>> operationAsync, TResult defaultResultValue = default) => throw new NotSupportedException();
            public Task<(TResult result, bool succeeded)> TryCallOperationWithContextAsync<TResult, TParam>(Func<IDomeReservationBroker, Task<TResult>> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public void Dispose() { }
        }
    }
}
