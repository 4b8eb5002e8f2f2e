/*
 * Keeps the SNMP write community string as a shared constant.
 */
namespace Ixdalin.Vms.Backend.SnmpServer.Utilities
{
    internal static class SnmpDefines
    {
        #region Public members (1)

        public const string WriteCommunity = "public";

        #endregion Public members
    }
}
