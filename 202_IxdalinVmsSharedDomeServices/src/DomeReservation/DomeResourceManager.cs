/*
 * Requests dome reservations from a broker through a client session, stores the token for each
 * granted dome, and keeps each reservation alive by starting a new continue call from every
 * successful renew completion. Outcomes reach listeners through LockDomeResultAvailable (granted,
 * refused or revoked) and through LockerNotAvailable (invalid session or failed call). The
 * reserved-dome dictionary is shared by callers and asynchronous completion callbacks, so every
 * access to it goes through syncObject. Unlocking finishes the reservation on the broker, drops
 * the token and closes the cached session once no dome is held. After disposal, completions routed
 * through HandleExceptions do nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;
using log4net;

namespace Ixdalin.Vms.Shared.Dome.Services.DomeReservation;

public class DomeResourceManager : IDomeLocker, IConnectionCloser, IDisposable
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof (DomeResourceManager));

    private readonly IClient<IDomeReservationBroker> communicationClient;
    /// <summary>
    /// Maps each held dome to its broker token; a present key is what keeps the renewal loop going,
    /// and removing it stops the loop at the next renew completion.
    /// </summary>
    private readonly Dictionary<InstanceId, ReservationToken> reservedDomes = new();
    /// <summary>
    /// Held only around dictionary access, never while calling the broker or raising events.
    /// </summary>
    private readonly object syncObject = new();
    /// <summary>
    /// Set once by Dispose; HandleExceptions checks it so that completions arriving after disposal
    /// are ignored.
    /// </summary>
    private bool isDisposed;

    public DomeResourceManager(IClient<IDomeReservationBroker> communicationClient)
        => this.communicationClient = communicationClient;

    public event EventHandler<PtzLockResultAvailableEventArgs> LockDomeResultAvailable;

    public void RaiseDomeLocked(PtzLockResultAvailableEventArgs e) =>
        LockDomeResultAvailable?.Invoke(this, e);

    public event EventHandler LockerNotAvailable;

    public void RaiseLockerNotAvailable() => LockerNotAvailable?.Invoke(this, EventArgs.Empty);

    public void LockDomeAsynchronously(InstanceId resourceId)
    {
        Logger.DebugFormat("LockDomeAsync called");

        // The broker proxy and the resource id travel as async state, so EndRequestReservation can
        // end the call on the same proxy and build the dome id.
        communicationClient.Session.CallOperation(
            broker => broker.BeginRequestDomeReservation(resourceId.ObjectId, EndRequestReservation,
                new CallBackData(broker, resourceId)));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The finally sets the flag even if disposing the client throws, so a second call is
        // always a no-op.
        if (isDisposed) return;

        try
        {
            if (disposing)
                communicationClient?.Dispose();
        }
        finally
        {
            isDisposed = true;
        }
    }

    /// <summary>
    /// State carried through every Begin/End pair: the proxy that began the call, which is needed
    /// to end it, and the requested id, whose server id is reused for result ids.
    /// </summary>
    private sealed class CallBackData
    {
        public CallBackData(IDomeReservationBroker brokerAsync, InstanceId resourceId)
        {
            BrokerAsync = brokerAsync;
            ResourceId = resourceId;
        }

        public IDomeReservationBroker BrokerAsync { get; private set; }
        public InstanceId ResourceId { get; private set; }
    }

    private void EndRequestReservation(IAsyncResult ar)
    {
        Logger.DebugFormat("RequestReservation is completed.");

        HandleExceptions(callBackData =>
        {
            // If the session is no longer valid, the result is not read and listeners get
            // LockerNotAvailable instead.
            if (communicationClient.Session.IsSessionValid)
            {
                var reservationResult = callBackData.BrokerAsync.EndRequestDomeReservation(ar);

                Logger.DebugFormat(
                    "EndRequestReservation EndRequestDomeReservation returned {0}", reservationResult);

                // A fresh reservation and a renewal by the same owner both count as acquired.
                if (reservationResult.ResultType == ReservationResultType.Reserved ||
                    reservationResult.ResultType == ReservationResultType.OwnerRenewed)
                {
                    Logger.DebugFormat(
                        "Reservation is successful {0}", reservationResult.ResultType);

                    lock (syncObject)
                    {
                        Logger.DebugFormat("Camera added to reservedDomes");
                        var instanceId = GetInstanceId(callBackData, reservationResult);
                        // If the dome is already held, the stored token is replaced by the new
                        // one.
                        reservedDomes[instanceId] = reservationResult.ReservationToken;
                    }

                    RaiseDomeLocked(new PtzLockResultAvailableEventArgs(
                        GetInstanceId(callBackData, reservationResult), true));

                    // Starts the renewal chain right after the grant; each successful renew
                    // schedules the next one.
                    RenewLockDome(reservationResult.ReservationToken, callBackData);
                }
                else
                {
                    Logger.DebugFormat("Reservation NOT successful {0}", reservationResult.ResultType);

                    // Refused but not revoked; the message names the current owner.
                    RaiseDomeLocked(new PtzLockResultAvailableEventArgs(
                        GetInstanceId(callBackData, reservationResult), false, false, 
                        string.Format(Resources.LockNotAcquired, reservationResult.OwnerName), reservationResult.OwnerName));
                }
            }
            else
            {
                RaiseLockerNotAvailable();
            }
        }, ar);
    }

    /// <summary>
    /// Wraps every completion: it skips the work after disposal, unpacks CallBackData from
    /// AsyncState and turns any failure into LockerNotAvailable. Fault, communication and timeout
    /// errors also close the cached session; any other exception instead sends an unlock for the
    /// requested dome.
    /// </summary>
    private void HandleExceptions(Action<CallBackData> action, IAsyncResult asyncResult)
    {
        if (isDisposed)
            return;

        var callBackData = (CallBackData)asyncResult.AsyncState;

        try
        {
            action(callBackData);
        }
        catch (FaultException<ResourceAccessFault> exception)
        {
            communicationClient.CloseCachedSessionAsynchronously();
            Logger.ErrorFormat("FaultException occured: {0}", exception.Detail);
            RaiseLockerNotAvailable();
        }
        catch (CommunicationException exception)
        {
            communicationClient.CloseCachedSessionAsynchronously();
            Logger.ErrorFormat("{0}", exception);
            RaiseLockerNotAvailable();
        }
        catch (TimeoutException exception)
        {
            communicationClient.CloseCachedSessionAsynchronously();
            Logger.ErrorFormat("TimeoutException occured: {0}", exception);
            RaiseLockerNotAvailable();
        }
        catch (Exception exception)
        {
            UnLockDomeAsynchronously(callBackData.ResourceId);
            Logger.ErrorFormat("Reservation is not successful {0}", exception);
            RaiseLockerNotAvailable();
        }
    }

    /// <summary>
    /// Sends one continue request with the current token; EndRenewLockDome is its completion and
    /// may call this again, which forms the renewal loop.
    /// </summary>
    private void RenewLockDome(object lockTocken, CallBackData callBackData)
    {
        Logger.DebugFormat("RenewLockDome called");

        callBackData.BrokerAsync.BeginContinueDomeReservation((ReservationToken)lockTocken,
            EndRenewLockDome, callBackData);
    }

    private void EndRenewLockDome(IAsyncResult ar)
    {
        Logger.DebugFormat("EndRenewLockDome called");

        HandleExceptions(callBackData =>
        {
            // The token is read under the lock and then used outside it. If the dome was unlocked
            // in the meantime, this completion does nothing and the loop ends.
            var keyFound = false;
            ReservationToken token;
            lock (syncObject)
            {
                if (reservedDomes.TryGetValue(callBackData.ResourceId, out token))
                    keyFound = true;
            }

            if (keyFound)
            {
                if (communicationClient.Session.IsSessionValid)
                {
                    var reservationResult = callBackData.BrokerAsync.EndContinueDomeReservation(ar);
                    Logger.DebugFormat("EndRenewLockDome EndContinueDomeReservation returned {0}",
                        reservationResult);

                    if (reservationResult.ResultType == ReservationResultType.Reserved ||
                        reservationResult.ResultType == ReservationResultType.OwnerRenewed)
                    {
                        // A reply whose token differs from the stored one belongs to another
                        // reservation; it is dropped without renewing, which ends this chain.
                        if (!token.Equals(reservationResult.ReservationToken))
                        {
                            Logger.Debug("Oooops this shall never be the case! Server is doing again something wrong! This callback is coming from the previous closed session");
                            return;
                        }

                        Logger.DebugFormat("Renew is successful {0}", reservationResult.ResultType);
                        var needToRenew = false;
                        // Membership is checked again because an unlock may have removed the dome
                        // while the broker call was running.
                        lock (syncObject)
                        {
                            if (reservedDomes.ContainsKey(GetInstanceId(callBackData, reservationResult)))
                                needToRenew = true;
                        }

                        if (needToRenew)
                        {
                            Logger.DebugFormat("Renew is required");
                            RenewLockDome(reservationResult.ReservationToken, callBackData);
                        }
                    }
                    else
                    {
                        // A failed renew means another owner now holds the dome: the token is
                        // dropped and listeners get a revoked result naming that owner.
                        Logger.DebugFormat("Renew NOT successful {0}", reservationResult.ResultType);
                        lock (syncObject)
                        {
                            Logger.DebugFormat("Dome removed from reservedDomes");
                            reservedDomes.Remove(GetInstanceId(callBackData, reservationResult));
                        }

                        Logger.DebugFormat("Resource id {0} is stolen raised.", callBackData.ResourceId);
                        RaiseDomeLocked(new PtzLockResultAvailableEventArgs(
                            GetInstanceId(callBackData, reservationResult), false, true,
                            string.Format(Resources.LockRevoked, reservationResult.OwnerName), reservationResult.OwnerName));
                    }
                }
                else
                {
                    Logger.ErrorFormat("Session is invalid: {0}", communicationClient.Session.LogId);
                    RaiseLockerNotAvailable();
                }
            }
        }, ar);
    }

    /// <summary>
    /// Does nothing unless a token is stored for the id. The finish callback removes the dome
    /// whether or not the broker call succeeded, and it closes the cached session when that removal
    /// leaves no dome held.
    /// </summary>
    public void UnLockDomeAsynchronously(InstanceId resourceId)
    {
        Logger.DebugFormat("Begin: Dome shall be unlocked");

        ReservationToken tocken;

        var countReservedDomes = 0;
        lock (syncObject)
        {
            reservedDomes.TryGetValue(resourceId, out tocken);
            countReservedDomes = reservedDomes.Count;
        }

        if (tocken != null)
        {
            if (communicationClient.Session.IsSessionValid)
            {
                try
                {
                    // The broker is passed as async state so the callback can end the call on the
                    // same proxy.
                    communicationClient.Session.CallOperation(s => s.BeginFinishDomeReservation(tocken,
                        asyncResult =>
                        {
                            try
                            {
                                var result = ((IDomeReservationBroker)asyncResult.AsyncState)
                                    .EndFinishDomeReservation(asyncResult);

                                Logger.DebugFormat(
                                    "Resource with id {0} was unlocked: {1}.", resourceId, result);
                            }
                            catch (Exception)
                            {
                                Logger.WarnFormat(
                                    "Resource with id {0} could not be unlocked.", resourceId);
                            }


                            // The count is read under the same lock as the removal, so the close
                            // decision reflects the dictionary just after this dome left it.
                            lock (syncObject)
                            {
                                Logger.DebugFormat("Dome removed from reservedDomes");
                                reservedDomes.Remove(resourceId);
                                countReservedDomes = reservedDomes.Count;
                            }

                            if (countReservedDomes == 0)
                            {
                                communicationClient.CloseCachedSessionAsynchronously();
                                Logger.DebugFormat("proxy is closed.");
                            }
                        }, s));
                }
                catch (CommunicationException exception)
                {
                    Logger.Warn(
                        "Resource with id " + resourceId + " could not be unlocked.", exception);
                }
            }
            else
            {
                Logger.ErrorFormat("Session is invalid: {0}", communicationClient.Session.LogId);
            }
        }
        else
        {
            Logger.DebugFormat("Dome not in reservedDomes");
        }
    }

    /// <summary>
    /// Returns true for every id without contacting the broker.
    /// </summary>
    public bool IsDomeLockerAvailable(InstanceId resourceId) => true;

    /// <summary>
    /// Builds the dome id from the resource named in the broker's result and the server id of the
    /// original request.
    /// </summary>
    private static InstanceId GetInstanceId(CallBackData callBackData,
        ReservationResult reservationResult)
        => new(reservationResult.Resource, callBackData.ResourceId.ServerId);

    /// <summary>
    /// Disables the client and closes its cached session; stored tokens stay in reservedDomes and
    /// no unlock is sent.
    /// </summary>
    public void CloseConnection()
    {
        communicationClient.IsClientEnabled = false;
        communicationClient.CloseCachedSessionAsynchronously();
    }
}
