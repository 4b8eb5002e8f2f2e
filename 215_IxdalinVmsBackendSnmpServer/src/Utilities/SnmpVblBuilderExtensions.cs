/*
 * Adds service-contract VBL DTOs to an SNMP variable-binding builder, choosing the builder
 * overload by each item's declared syntax type.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Snmp.SnmpEngine;
using Ixdalin.Vms.Snmp.wsnmp32DLL;
using Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService;

namespace Ixdalin.Vms.Backend.SnmpServer.Utilities
{
    internal static class SnmpVblBuilderExtensions
    {
        #region Public methods (1)

        public static void Append(this SnmpVblBuilder vblBuilder, List<VblItemDto> dtoEntries)
        {
            foreach (VblItemDto dtoEntry in dtoEntries)
            {
                // The VblType tag decides the cast. If an item's tag disagrees with its runtime
                // subclass, InvalidCastException is thrown. An unknown tag throws only when it is
                // reached, so earlier items stay appended to the builder. Octet and OID entries
                // pass their SNMP syntax explicitly, while int and time span rely on the overload
                // chosen by the value's type.
                switch (dtoEntry.VblType)
                {
                    case SyntaxType.VblInt:
                        vblBuilder.Append( dtoEntry.Key, ((VblInt32ItemDto)dtoEntry).Value );
                        break;
                    case SyntaxType.VblOctet:
                        vblBuilder.Append( dtoEntry.Key, ((VblOctetItemDto)dtoEntry).Value, SNMPAPI_SYNTAX.SNMPAPI_OCTETS );
                        break;
                    case SyntaxType.VblOid:
                        vblBuilder.Append( dtoEntry.Key, ((VblOidItemDto)dtoEntry).Value, SNMPAPI_SYNTAX.SNMPAPI_OID );
                        break;
                    case SyntaxType.VblTimeSpan:
                        vblBuilder.Append( dtoEntry.Key, ((VblTimeSpanItemDto)dtoEntry).Value );
                        break;
                    default:
                        throw new ArgumentOutOfRangeException( "dtoEntries" );
                }
            }
        }

        #endregion Public methods
    }
}
