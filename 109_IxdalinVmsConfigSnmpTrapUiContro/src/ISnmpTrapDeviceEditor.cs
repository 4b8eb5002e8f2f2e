using System.Collections.Generic;
using Infragistics.Win.UltraWinDataSource;
using ObjectRepository.Packages.SnmpTrap;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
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
