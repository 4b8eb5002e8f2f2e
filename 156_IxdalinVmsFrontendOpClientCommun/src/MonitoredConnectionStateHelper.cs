/*
 * Translates the outcome of a login attempt into the connection state that connection monitoring
 * shows for a server. The single static method is a switch with no state of its own.
 */
using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public static class MonitoredConnectionStateHelper
    {
        public static MonitoredConnectionState MapAuthenticationResultToMonitoredConnectionState(AuthenticationResult authenticationResult)
        {
            switch (authenticationResult)
            {
                case AuthenticationResult.LoginSuccess:
                    return MonitoredConnectionState.OnlineNewConfig;
                // Failures that have no dedicated monitored state all collapse into the generic
                // Error state, including connection, database lock, SSO, attempt-limit and dongle
                // problems.
                case AuthenticationResult.AllClientsOccupied:
                case AuthenticationResult.ConnectionError:
                case AuthenticationResult.DBLockFail:
                case AuthenticationResult.SSOError:
                case AuthenticationResult.TooManyAttempts:
                case AuthenticationResult.Unauthorized:
                case AuthenticationResult.UnknownNetworkError:
                case AuthenticationResult.UnknownUsernameOrPassword:
                case AuthenticationResult.NagraRenewalError:
                case AuthenticationResult.NagraChallengeError:
                case AuthenticationResult.DongleMismatchOrNotFound:
                case AuthenticationResult.MultipleDongleMatches:
                    return MonitoredConnectionState.Error;
                // Both password-policy results map to BadPassword, while InvalidCredentials below
                // keeps its own state, so a wrong password stays distinguishable from one that
                // breaks policy.
                case AuthenticationResult.PasswordMustChange:
                case AuthenticationResult.PasswordTooShort:
                    return MonitoredConnectionState.BadPassword;
                case AuthenticationResult.InvalidCredentials:
                    return MonitoredConnectionState.InvalidCredentials;
                case AuthenticationResult.ClockDesync:
                    return MonitoredConnectionState.UnknownClockOffset;
                case AuthenticationResult.MultiUserOp:
                    return MonitoredConnectionState.MultiUserOp;
                case AuthenticationResult.DatabaseMigration:
                    return MonitoredConnectionState.DatabaseMigration;
                case AuthenticationResult.InvalidHardware:
                    return MonitoredConnectionState.InvalidHardware;
                case AuthenticationResult.UserInvalidated:
                    return MonitoredConnectionState.UserInvalidated;
                // LDAPError is grouped with PasswordExpired rather than with Error, so an LDAP
                // failure is shown as an expired password.
                case AuthenticationResult.PasswordExpired:
                case AuthenticationResult.LDAPError:
                    return MonitoredConnectionState.PasswordExpired;
                // Any AuthenticationResult value not listed above throws instead of falling back
                // to a state, so a new member needs its own case before it can be mapped.
                default:
                    throw new ArgumentOutOfRangeException(nameof(authenticationResult));
            }
        }
    }
}
