/*
 * Int-backed enum whose values 0 and 1 distinguish two sub-stream types.
 */
namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    internal enum MDInfoSubStreamType : int
    {
        MDInfoData = 0,
        AdditionalData = 1,
    }
}
