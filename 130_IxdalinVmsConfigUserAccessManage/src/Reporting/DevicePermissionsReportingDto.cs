/*
 * Holds one device row of the logical-tree report, set once by the constructor;
 * CameraPermissionsReportingDto extends it with camera flags.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    public class DevicePermissionsReportingDto
    {
        public string DisplayName { get; private set; }

        public string LocationName { get; private set; }

        public bool HasAccessPermission { get; private set; }

        public DevicePermissionsReportingDto(string displayName, string locationName, bool hasAccessPermission)
        {
            DisplayName = displayName;
            LocationName = locationName;
            HasAccessPermission = hasAccessPermission;
        }
    }
}
