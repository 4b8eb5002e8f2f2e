using System;

namespace Ixdalin.Vms.Snmp.SnmpEngine {
    /// <summary>
    /// Event data for an event that delivers an SNMP agent message.
    /// </summary>
    public class SnmpAgentMessageEventArgs : EventArgs {
        /// <summary>
        /// Gets the message.
        /// </summary>
        public SnmpAgentMessage Message { get; private set; }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="SnmpAgentMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message"><see cref="Message"/></param>
        public SnmpAgentMessageEventArgs(SnmpAgentMessage message) {
            // Message is set only here, so every handler of one event sees the same value; a null
            // argument is stored unchanged.
            Message = message;
        }
    }
}
