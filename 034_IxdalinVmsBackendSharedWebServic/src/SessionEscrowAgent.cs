/*
 * Keeps a logon's session data until a service instance claims it or its escrow period runs out.
 * Deposit stores the data together with a one-shot timer. Release removes the entry and disposes
 * its timer. The timer's callback uses the same release, so whichever path removes the entry under
 * the lock first gets it. Only the expiry path calls OnEscrowPeriodExpired.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    /// <summary>
    /// A session created at logon, kept in escrow until a service instance of the session takes
    /// it (<see cref="ISessionEscrowAgent.TryReleaseSessionFromEscrow"/>). When EscrowPeriod
    /// passes first, OnEscrowPeriodExpired is called with the session id.
    /// </summary>
    public class EscrowData
    {
        public string SessionId { get; set; }

        public string SessionDescription { get; set; }

        public TimeSpan EscrowPeriod { get; set; }

        public Action<string> OnEscrowPeriodExpired { get; set; }
    }

    /// <summary>
    /// Holds sessions in escrow, each with a timer of its escrow period. One agent serves the process.
    /// </summary>
    public sealed class SessionEscrowAgent : ISessionEscrowAgent
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SessionEscrowAgent));
        /// <summary>
        /// The single agent that GetInstance returns; all sessions of the process share its
        /// dictionary.
        /// </summary>
        private static readonly SessionEscrowAgent Instance = new SessionEscrowAgent();

        /// <summary>
        /// Maps each session id to its data and timer; it is only touched under syncObject.
        /// </summary>
        private readonly Dictionary<string, Tuple<EscrowData, Timer>> escrowed = new Dictionary<string, Tuple<EscrowData, Timer>>();
        private readonly object syncObject = new object();

        public static ISessionEscrowAgent GetInstance()
        {
            return Instance;
        }

        public void DepositSessionInEscrow(string sessionId, EscrowData escrowData)
        {
            // Created with an infinite due time so it cannot fire before its entry is in the
            // dictionary; it is started after the lock is released.
            var timer = new Timer(OnEscrowPeriodExpired, sessionId, Timeout.Infinite, Timeout.Infinite);
            Tuple<EscrowData, Timer> replaced;
            lock (syncObject)
            {
                escrowed.TryGetValue(sessionId, out replaced);
                // Depositing an id that is already held replaces its data, and the old timer is
                // disposed so it no longer runs.
                escrowed[sessionId] = Tuple.Create(escrowData, timer);
            }

            replaced?.Item2.Dispose();
            // Fires once, EscrowPeriod after the deposit; the infinite period keeps it from
            // repeating.
            timer.Change(escrowData.EscrowPeriod, Timeout.InfiniteTimeSpan);
        }

        public bool TryReleaseSessionFromEscrow(string sessionId, out EscrowData escrowDataOut)
        {
            Tuple<EscrowData, Timer> entry;
            lock (syncObject)
            {
                if (!escrowed.TryGetValue(sessionId, out entry))
                {
                    escrowDataOut = null;
                    return false;
                }

                escrowed.Remove(sessionId);
            }

            // Disposing the timer here stops the expiry for a session that has been claimed.
            entry.Item2.Dispose();
            escrowDataOut = entry.Item1;
            return true;
        }

        private void OnEscrowPeriodExpired(object state)
        {
            var sessionId = (string)state;
            // Returns false when a service instance has already claimed the session; in that case
            // nothing is logged or called.
            if (!TryReleaseSessionFromEscrow(sessionId, out var escrowData))
            {
                return;
            }

            Logger.InfoFormat("Session {0} ({1}) was not taken within {2}; it is removed", sessionId, escrowData.SessionDescription, escrowData.EscrowPeriod);
            // Exceptions from the expiry handler are logged and swallowed, so they do not escape
            // on the timer's thread.
            try
            {
                escrowData.OnEscrowPeriodExpired?.Invoke(sessionId);
            }
            catch (Exception e)
            {
                Logger.Warn("Removing the escrowed session " + sessionId + " failed", e);
            }
        }
    }
}
