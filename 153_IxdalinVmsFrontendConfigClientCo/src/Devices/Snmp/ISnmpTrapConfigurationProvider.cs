using System.Collections.Generic;
using System.Net;
using Infragistics.Win.UltraWinDataSource;
using ObjectRepository.Packages.SnmpTrap;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp
{
    /// <summary>
    /// Switches the SNMP trap monitoring of iSCSI storage devices on and off (109's SnmpTrapConfigurationProvider):
    /// whether a storage type can be monitored, and whether an address is.
    /// </summary>
    public interface ISnmpTrapConfigurationProvider
    {
        bool IsSnmpTrapMonitoringSupported(int iScsiDeviceType);

        bool IsSnmpTrapMonitoringEnabled(IPAddress iScsiNetworkAddress);

        bool EnableSnmpTrapMonitoring(int iScsiDeviceType, IPAddress iScsiNetworkAddress);

        bool DisableSnmpTrapMonitoring(IPAddress iScsiNetworkAddress);
    }

    /// <summary>
    /// Edits one list of an SNMP trap receiver (its IP ranges or its filter rules) in a grid: one data object a row.
    /// </summary>
    public interface ISnmpTrapDeviceEditor<T>
    {
        void Activate(SnmpTrapReceiverDeviceDataObject snmpTrapReceiverDeviceDataObject);

        bool ValidateNewValue(string newValue, bool showMessageBox);

        void SetDataObjectValue(T dataObject, string columnKey, object newValue);

        T CreateNewDataObject();

        void RemoveDataObject(T dataObject);

        IEnumerable<T> RetrieveAllDataObjects();

        void InitializeDataRow(T dataObject, UltraDataRow dataRow);

        bool ValidateDataObject(T dataObject, bool showMessageBox);
    }
}
