/*
 * Classifies server connection states into online groups and detects transitions across group
 * boundaries. Transition checks take the new state first and the old state second, and swapping
 * them turns entering into leaving.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public static class ServerConnectionStateHelper
    {
        public static bool IsOnline(ServerConnectionState state)
        {
            // Only the two fully online states count, and partially online states return false
            // here.
            return state == ServerConnectionState.OnlineNewConfig || state == ServerConnectionState.OnlineUpToDateConfig;
        }

        public static bool IsEnteringOnlineMode(ServerConnectionState newState, ServerConnectionState oldState)
        {
            return IsOnline(newState) && !IsOnline(oldState);
        }

        public static bool IsLeavingOnlineMode(ServerConnectionState newState, ServerConnectionState oldState)
        {
            return !IsOnline(newState) && IsOnline(oldState);
        }

        /// <summary>
        /// Declared as an extension method, so it can also be called as
        /// state.IsAtLeastPartiallyOnline().
        /// </summary>
        public static bool IsAtLeastPartiallyOnline(this ServerConnectionState state)
        {
            return state == ServerConnectionState.OnlineNewConfig
                   || state == ServerConnectionState.OnlineUpToDateConfig
                   || state == ServerConnectionState.PartiallyOnlineNewConfig
                   || state == ServerConnectionState.PartiallyOnlineUpToDateConfig;
        }

        /// <summary>
        /// Allows a password change while the server is at least partially online, or while the
        /// connection is held up only because the password expired or must be changed.
        /// </summary>
        public static bool IsChangePasswordPossible(ServerConnectionState state)
        {
            return IsAtLeastPartiallyOnline(state)
                   || state == ServerConnectionState.PasswordHasExpired
                   || state == ServerConnectionState.UserMustChangePassword;
        }

        public static bool IsEnteringAnyOnlineMode(ServerConnectionState newState, ServerConnectionState oldState)
        {
            // For example, PartiallyOnlineNewConfig to OnlineUpToDateConfig returns false, since
            // both states are at least partially online.
            return IsAtLeastPartiallyOnline(newState) && !IsAtLeastPartiallyOnline(oldState);
        }

        public static bool IsLeavingAnyOnlineMode(ServerConnectionState newState, ServerConnectionState oldState)
        {
            return !IsAtLeastPartiallyOnline(newState) && IsAtLeastPartiallyOnline(oldState);
        }
    }
}
