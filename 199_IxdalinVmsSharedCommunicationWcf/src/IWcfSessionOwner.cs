/*
 * Declares a single read-only flag that reports whether the owner's client is enabled.
 */
namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    public interface IWcfSessionOwner
    {
        bool IsClientEnabled { get; }
    }
}
