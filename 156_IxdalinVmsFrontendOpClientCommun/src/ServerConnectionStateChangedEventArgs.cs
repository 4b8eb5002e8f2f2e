/*
 * Reports a server's connection state transition and derives from the old and new states whether
 * the server is entering or leaving online mode.
 */
using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public class ServerConnectionStateChangedEventArgs : EventArgs
    {
        public Guid ServerId { get; private set; }

        public ServerConnectionState OldState { get; private set; }

        public ServerConnectionState NewState { get; private set; }

        /// <summary>
        /// Plain online means only the two fully online states, while the Any variants also count
        /// partially online states, so a change from partially to fully online sets
        /// IsEnteringOnlineMode but not IsEnteringAnyOnlineMode.
        /// </summary>
        public bool IsEnteringOnlineMode => ServerConnectionStateHelper.IsEnteringOnlineMode(NewState, OldState);

        public bool IsLeavingOnlineMode => ServerConnectionStateHelper.IsLeavingOnlineMode(NewState, OldState);

        public bool IsEnteringAnyOnlineMode => ServerConnectionStateHelper.IsEnteringAnyOnlineMode(NewState, OldState);

        public bool IsLeavingAnyOnlineMode => ServerConnectionStateHelper.IsLeavingAnyOnlineMode(NewState, OldState);

        public ServerConnectionStateChangedEventArgs(Guid serverId, ServerConnectionState oldState, ServerConnectionState newState)
        {
            this.ServerId = serverId;
            this.OldState = oldState;
            this.NewState = newState;
        }
    }
}
