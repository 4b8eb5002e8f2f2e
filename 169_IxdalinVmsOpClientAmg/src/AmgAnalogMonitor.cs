/*
 * Holds the fixed identity of one analog monitor: its own Guid, the Guid of its server and its
 * logical number, all set once at construction.
 */
using System;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;

namespace Ixdalin.Vms.OpClient.Amg
{
    internal class AmgAnalogMonitor : IAnalogMonitor
    {
        public AmgAnalogMonitor(int logicalNumber, Guid id, Guid serverId)
        {
            Id = id;
            ServerId = serverId;
            LogicalNumber = logicalNumber;
        }

        public Guid Id { get; }

        public Guid ServerId { get; }

        public int LogicalNumber { get; }
    }
}
