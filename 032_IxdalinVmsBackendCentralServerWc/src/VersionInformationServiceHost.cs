/*
 * Specializes the generic host manager base for VersionInformationServiceImpl and adds no members
 * of its own.
 */
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.VersionInformationService
{
    public sealed class VersionInformationServiceHost : StartAwareServiceHostMgr<VersionInformationServiceImpl>
    {}
}
