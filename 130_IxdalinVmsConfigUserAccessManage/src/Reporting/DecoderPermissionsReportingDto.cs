/*
 * Holds one decoder-channel row of the report, fixed by the constructor: the monitor group name,
 * the channel name and whether the channel is authorized; unassigned channels carry a resource
 * text as group name.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    public class DecoderPermissionsReportingDto
    {
        public string AnalogMonitorGroupDisplayName { get; private set; }

        public string DecoderChannelDisplayName { get; private set; }

        public bool HasAuthorization { get; private set; }

        public DecoderPermissionsReportingDto(string analogMonitorGroupDisplayName, string decoderChannelDisplayName, bool hasAuthorization)
        {
            AnalogMonitorGroupDisplayName = analogMonitorGroupDisplayName;
            DecoderChannelDisplayName = decoderChannelDisplayName;
            HasAuthorization = hasAuthorization;
        }
    }
}
