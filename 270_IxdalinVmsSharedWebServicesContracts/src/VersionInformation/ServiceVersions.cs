/*
 * Keeps one Version per central server service and turns the table into the ServiceDescription
 * array that GetAvailableServices returns. Each service lists exactly one version, 1.0.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation
{
    using System;
    using System.Linq;

    /// <summary>
    /// The contract version each central server service serves. Servers answer GetVersion with
    /// these; clients compare the server's list against the same table.
    /// </summary>
    public static class ServiceVersions
    {
        /// <summary>
        /// The fields are static readonly and System.Version is immutable, so neither the
        /// references nor the values can change during the process.
        /// </summary>
        public static readonly Version AuthenticationCurrentVersion = new Version(1, 0);
        public static readonly Version DataAccessCurrentVersion = new Version(1, 0);
        public static readonly Version DeviceControlCurrentVersion = new Version(1, 0);
        public static readonly Version LicensePlateReaderCurrentVersion = new Version(1, 0);
        public static readonly Version RepositoryCurrentVersion = new Version(1, 0);
        public static readonly Version ServerInformationCurrentVersion = new Version(1, 0);
        public static readonly Version SystemSettingsCurrentVersion = new Version(1, 0);
        public static readonly Version UserPreferenceCurrentVersion = new Version(1, 0);
        public static readonly Version VersionInformationCurrentVersion = new Version(1, 0);

        /// <summary>
        /// One entry per service, named after it, with every version the server serves.
        /// </summary>
        public static ServiceDescription[] GetAvailableServices()
        {
            // A new array is built on every call, so a caller may change it without touching the
            // table. The names are literals, so renaming a service means changing the string here
            // as well.
            return new[]
            {
                Describe("Authentication", AuthenticationCurrentVersion),
                Describe("DataAccess", DataAccessCurrentVersion),
                Describe("DeviceControl", DeviceControlCurrentVersion),
                Describe("LicensePlateReader", LicensePlateReaderCurrentVersion),
                Describe("Repository", RepositoryCurrentVersion),
                Describe("ServerInformation", ServerInformationCurrentVersion),
                Describe("SystemSettings", SystemSettingsCurrentVersion),
                Describe("UserPreference", UserPreferenceCurrentVersion),
                Describe("VersionInformation", VersionInformationCurrentVersion),
            };
        }

        private static ServiceDescription Describe(string name, params Version[] versions)
        {
            // ToArray copies the params array, so the description never shares the array the
            // caller passed. With one version per call, AvailableVersions holds a single element.
            return new ServiceDescription { Name = name, AvailableVersions = versions.ToArray() };
        }
    }
}
