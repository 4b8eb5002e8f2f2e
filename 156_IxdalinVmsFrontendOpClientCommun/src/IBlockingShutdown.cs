/*
 * Declares one parameterless Shutdown call with no return value for implementers.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public interface IBlockingShutdown
    {
        void Shutdown();
    }
}
