/*
 * Turns SNMP engine objects into service-contract DTOs. The public Convert overloads build a DTO
 * for an agent message or a trap. They delegate nested parts (parameter lists, trap data arrays,
 * SNMP versions) to private overloads of the same name, which C# picks by argument type. None of
 * the overloads check for null: a null input or a null nested collection throws when it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Vms.Snmp.SnmpEngine;
using Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService;

namespace Ixdalin.Vms.Backend.SnmpServer.Utilities
{
    internal static class SnmpUtilities
    {
        #region Private methods (1)

        /// <summary>
        /// Every element must be a TKeyValue, because the foreach casts it. Any other element type
        /// throws InvalidCastException partway through. The list order is kept in the result.
        /// </summary>
        private static List<KeyValuePair<string, string>> Convert(ArrayList vblParameterList)
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (SnmpEngine.TKeyValue entry in vblParameterList)
            {
                result.Add(new KeyValuePair<string, string>( entry.Key, entry.Value ));
            }
            return result;
        }

        #endregion Private methods

        #region Public methods (4)

        /// <summary>
        /// PacketType is a plain numeric cast, so an engine value with no matching PduPacketType
        /// member passes through unchecked.
        /// </summary>
        public static SnmpAgentMessageDto Convert(SnmpAgentMessage msg)
        {
            return new SnmpAgentMessageDto
            {
                PacketType = (PduPacketType)msg.type,
                Id = msg.id,
                Status = msg.status,
                Index = msg.index,
                DestinationIp = msg.destination,
                SourceIp = msg.source,
                Context = msg.context,
                SourceHandle = msg.SourceHandle,
                Parameterlist = Convert(msg.parameterlist)
            };
        }

        /// <summary>
        /// SenderIp is the sender address's ToString() text, so a null sender throws
        /// NullReferenceException.
        /// </summary>
        public static SnmpTrapDto Convert(SnmpTrap trap)
        {
            return new SnmpTrapDto
            {
                SnmpVersionDto = Convert( trap.snmpVersion ),
                SenderIp = trap.sender.ToString(),
                SnmpV1Type = trap.snmpV1Type,
                allDataEntries = Convert(trap.allDataEntries)
            };
        }

        /// <summary>
        /// Keeps the order of the input array, one DTO per entry with the OID and value copied as
        /// they are.
        /// </summary>
        private static SnmpTrapDataDto[] Convert(SnmpTrapData[] allDataEntries)
        {
            var list = new List<SnmpTrapDataDto>();

            foreach (SnmpTrapData data in allDataEntries)
            {
                list.Add(new SnmpTrapDataDto
                {
                    Oid = data.OID, Value = data.Value
                }
                        );
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only V1 and V2C have DTO equivalents. Any other version throws, which also makes the
        /// trap conversion fail.
        /// </summary>
        private static SnmpVersionDto Convert(SnmpVersion snmpVersion)
        {
            switch (snmpVersion)
            {
                case SnmpVersion.V1:
                    return SnmpVersionDto.V1;
                case SnmpVersion.V2C:
                    return SnmpVersionDto.V2C;
                default:
                    throw new ArgumentOutOfRangeException( "snmpVersion", snmpVersion, null );
            }
        }

        #endregion Public methods
    }
}
