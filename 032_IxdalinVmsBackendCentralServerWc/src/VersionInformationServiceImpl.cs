using System;
using System.Reflection;
using System.ServiceModel;

using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.VersionInformationService
{
    /// <summary>
    /// AddressFilterMode.Any accepts messages whatever their To address, so clients can reach the
    /// service through differing endpoint addresses.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any)]
    public class VersionInformationServiceImpl : IVersionInformationService, IVersion
    {
        /// <summary>
        /// Returns the version of the <see cref="IVersionInformationService"/>.
        /// </summary>
        public Version GetVersion()
        {
            // This is the contract's own version, independent of the server build.
            return ServiceVersions.VersionInformationCurrentVersion;
        }

        /// <summary>
        /// Returns the version of the server.
        /// </summary>
        public Version GetServerVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // This is the version of the assembly holding this class, not of the entry executable.
            return assembly.GetName().Version;
        }

        /// <summary>
        /// Returns all available services.
        /// </summary>
        public ServiceDescription[] GetAvailableServices()
        {
            return ServiceVersions.GetAvailableServices();
        }
    }
}
