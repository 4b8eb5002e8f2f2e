/*
 * Declares four authenticated session modes, including one combining multisite and remote.
 */
namespace Ixdalin.Vms.Server
{
    public enum AuthenticatedSessionMode
    {
        Singlesite,
        Multisite,
        Remote,
        MultisiteAndRemote
    }
}
