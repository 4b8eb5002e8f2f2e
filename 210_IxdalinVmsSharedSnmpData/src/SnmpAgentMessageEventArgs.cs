using System;
using Ixdalin.Vms.Snmp.SnmpEngine;

namespace Ixdalin.Vms.Shared.SnmpData
{
    /// <summary>
    /// Event argument for an event raised when an SNMP message arrives.
    /// </summary>
    public class SnmpAgentMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the SnmpMessage instance raised by the event.
        /// </summary>
        public SnmpMessage Message { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpAgentMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SnmpAgentMessageEventArgs(SnmpMessage message)
        {
            // Set only here, so subscribers can read the message but never replace it; a null
            // message is stored unchanged.
            Message = message;
        }
    }
}
