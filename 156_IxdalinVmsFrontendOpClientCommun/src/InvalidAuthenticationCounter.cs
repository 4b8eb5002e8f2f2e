/*
 * Counts failed logons with invalid credentials in a static field shared by every instance, and
 * once that count passes a limit it pauses the calling thread on each further failure. Callers
 * pass every authentication result to CountInvalidAuthentication, and only InvalidCredentials
 * results are counted.
 */
using System;
using System.Threading;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public class InvalidAuthenticationCounter
    {
        protected static volatile int invalidLogonCounter;
        private readonly TimeSpan pauseInSeconds;
        private readonly Action<TimeSpan, int> sleepAction;

        internal int MaxCountOfInvalidLogins { get; }

        /// <summary>
        /// Passes the current static count back in, so a new default instance keeps the running
        /// total instead of resetting it; it pauses for 10 seconds after 10 failures.
        /// </summary>
        public InvalidAuthenticationCounter()
            : this(TimeSpan.FromSeconds(10), 10, (pause, counter) => Thread.Sleep(pause), invalidLogonCounter)
        {
        }

        internal InvalidAuthenticationCounter(TimeSpan pauseInSeconds, int maxCountOfInvalidLogins, Action<TimeSpan, int> sleepAction, int actualInvalidLogonCounter = 0)
        {
            MaxCountOfInvalidLogins = maxCountOfInvalidLogins;
            this.pauseInSeconds = pauseInSeconds;
            this.sleepAction = sleepAction;

            invalidLogonCounter = actualInvalidLogonCounter;
        }

        public void CountInvalidAuthentication(AuthenticationResult authenticationResult)
        {
            if (authenticationResult == AuthenticationResult.InvalidCredentials)
            {
                invalidLogonCounter++;
                CheckIfMaxCountOfInvalidLoginsReached();
            }
        }

        private void CheckIfMaxCountOfInvalidLoginsReached()
        {
            // The comparison is strictly greater: with a limit of 10, the 11th invalid result and
            // each one after it call sleepAction with the pause and the count, since nothing in
            // this class lowers the counter.
            if (invalidLogonCounter > MaxCountOfInvalidLogins)
            {
                sleepAction(this.pauseInSeconds, invalidLogonCounter);
            }
        }
    }
}
