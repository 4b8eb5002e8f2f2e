/*
 * Declares one configuration session. Open, IsOpen, Close and Save are its lifetime members, while
 * six read-only properties hand out separate managers for devices, events and alarms, the logical
 * tree, user access, recording and system settings. Callers reach every area of the configuration
 * through this one context and its managers rather than holding the managers on their own.
 */
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.EventsAlarms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.LogicalTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Users;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If {
    public interface IConfigurationContext {
        // #########################################################################################################
        // main functions
        // #########################################################################################################
        void Open( );
        bool IsOpen( );
        void Close( );
        void Save( );

        // #########################################################################################################
        // sub functions
        // #########################################################################################################
        IDeviceManagement DeviceManagement { get; }

        IEventAlarmManagement EventAlarmManagement { get; }

        ILogicalTreeManagement LogicalTreeManagement { get; }

        IUserAccessManagement UserAccessManagement { get; }

        IRecordingManagement RecordingManagement { get; }

        ISystemSettingsManagement SystemSettingsManagement { get; }

    }
}
