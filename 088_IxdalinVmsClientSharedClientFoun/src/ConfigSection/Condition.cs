/*
 * Condition names compared with Condition nodes' Name attributes when choosing wiring object
 * definitions.
 */
namespace Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection
{
    public static class Condition
    {
        public static readonly string Allways = string.Empty;
        public static readonly string Online = "Online";
        public static readonly string Offline = "Offline";
    }
}
