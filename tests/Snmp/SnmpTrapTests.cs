/*
 * Builds trap messages as lists of key-value entries and checks how SnmpTrap reads them: the
 * sender address, the version it infers, the trap type for version 1, and the entries it keeps.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using Ixdalin.Vms.Snmp.SnmpEngine;
using Xunit;
using Engine = Ixdalin.Vms.Snmp.SnmpEngine.SnmpEngine;

namespace Ixdalin.Tests.Snmp
{
    public class SnmpTrapTests
    {
        /// <summary>
        /// Arguments come in key-value pairs: the entry at index i is the key and the one at i + 1
        /// is its value.
        /// </summary>
        private static SnmpMessage Message(string source, params string[] keysAndValues)
        {
            var list = new ArrayList();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                list.Add(new Engine.TKeyValue { Key = keysAndValues[i], Value = keysAndValues[i + 1] });
            }

            return new SnmpMessage { source = source, parameterlist = list };
        }

        [Fact]
        public void TheAgentAddressEntryMarksAVersion1TrapAndAllEntriesAreKept()
        {
            // The entry whose value repeats the sender address turns this into a version 1 trap.
            // Its trap type is the value paired with 1.3.6.1.6.3.1.1.4.1.0, and all three keys are
            // kept in their original order.
            var trap = new SnmpTrap(Message("10.0.0.7", "1.3.6.1.2.1.1.3.0", "42", "1.3.6.1.6.3.1.1.4.1.0", "1.3.6.1.4.1.9.0.1", "1.3.6.1.3.1057.1", "10.0.0.7"));

            Assert.Equal(IPAddress.Parse("10.0.0.7"), trap.Sender);
            Assert.Equal(SnmpVersion.SnmpV1, trap.snmpVersion);
            Assert.Equal("1.3.6.1.4.1.9.0.1", trap.snmpV1Type);
            Assert.Equal(new[] { "1.3.6.1.2.1.1.3.0", "1.3.6.1.6.3.1.1.4.1.0", "1.3.6.1.3.1057.1" }, trap.GetTrapData().Select(d => d.Oid));
        }

        [Fact]
        public void AnOrdinaryVersion2TrapWithItsTrapTypeEntryStaysVersion2()
        {
            // Without the sender-address entry, the same trap-type entry leaves the trap at
            // version 2 with no version 1 type.
            var trap = new SnmpTrap(Message("10.0.0.7", "1.3.6.1.2.1.1.3.0", "42", "1.3.6.1.6.3.1.1.4.1.0", "1.3.6.1.4.1.9.0.1"));

            Assert.Equal(SnmpVersion.SnmpV2, trap.snmpVersion);
            Assert.Null(trap.snmpV1Type);
        }

        [Fact]
        public void WithoutTheTrapTypeEntryItIsVersion2AndASenderIsRequired()
        {
            Assert.Equal(SnmpVersion.SnmpV2, new SnmpTrap(Message("10.0.0.7", "1.3.6.1.2.1.1.3.0", "42")).snmpVersion);
            // A message with an empty source and no entries throws FormatException.
            Assert.Throws<FormatException>(() => new SnmpTrap(Message("")));
        }
    }
}
