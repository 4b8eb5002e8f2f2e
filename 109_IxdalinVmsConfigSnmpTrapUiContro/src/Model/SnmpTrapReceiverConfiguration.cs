using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls.Model
{
    /// <summary>
    /// Reads the predefined SNMP trap receivers and the iSCSI storage types they serve; null when there are none.
    /// </summary>
    internal interface ISnmpTrapConfigurationImporter
    {
        SnmpTrapReceiverConfiguration Import();
    }

    /// <summary>
    /// The predefined SNMP trap receivers and the directives that tie each to the iSCSI storage types it receives
    /// traps of.
    /// </summary>
    internal class SnmpTrapReceiverConfiguration
    {
        public List<SnmpTrapReceiver> SnmpTrapReceivers { get; } = new List<SnmpTrapReceiver>();

        public List<ISCSISnmpTrapReceiverDirective> ISCSISnmpTrapReceiverDirectives { get; } = new List<ISCSISnmpTrapReceiverDirective>();
    }

    /// <summary>A receiver's iSCSI storage types, and its name (<see cref="TrapReceiver"/>).</summary>
    internal class ISCSISnmpTrapReceiverDirective
    {
        public string TrapReceiver { get; set; }

        public List<int> IscsiTypes { get; } = new List<int>();

        public IEnumerable<int> GetIscsiTypes()
        {
            return IscsiTypes;
        }

        /// <summary>The receiver of the configuration this directive names; null if there is none.</summary>
        public SnmpTrapReceiver GetSnmpTrapReceiver(SnmpTrapReceiverConfiguration configuration)
        {
            return configuration.SnmpTrapReceivers.FirstOrDefault(receiver => receiver.Name == TrapReceiver);
        }
    }

    /// <summary>A predefined receiver: its display name, filter rules and whether its traps raise alarms.</summary>
    internal class SnmpTrapReceiver
    {
        public string Name { get; set; }

        public OverridableValue DisplayName { get; set; }

        public List<SnmpTrapFilterSetting> SnmpTrapFilterSetting { get; } = new List<SnmpTrapFilterSetting>();

        public bool TriggersAlarm { get; set; }
    }

    /// <summary>A filter rule: the OID and the value its traps must carry.</summary>
    internal class SnmpTrapFilterSetting
    {
        public string OID { get; set; }

        public OverridableValue Value { get; set; }
    }

    /// <summary>A value, and whether it replaces the one already in the configuration.</summary>
    internal class OverridableValue
    {
        public string Value { get; set; }

        public bool Override { get; set; }
    }
}
