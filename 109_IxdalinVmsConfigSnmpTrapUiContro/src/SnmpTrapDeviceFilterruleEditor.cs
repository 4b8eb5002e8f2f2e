using Infragistics.Win.UltraWinDataSource;
using ObjectRepository;
using System;
using System.Collections.Generic;
using OR = ObjectRepository.Packages.SnmpTrap;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// The device editor for SNMP trap filterrule lists.
    /// </summary>
    internal class SnmpTrapDeviceFilterruleEditor : ISnmpTrapDeviceEditor<DataObject>
    {
        #region Consts

        /// <summary>
        /// Const column key: OID.
        /// </summary>
        private const string OidColName = "OID";

        /// <summary>
        /// Const column key: value.
        /// </summary>
        private const string ValueColName = "Value";

        #endregion Consts

        #region Data fields

        /// <summary>
        /// Device data object: SNMP Trap receiver.
        /// </summary>
        private OR.SnmpTrapReceiverDeviceDataObject snmpTrapReceiver;

        #endregion Data fields

        #region Methods

        /// <summary>
        /// Activate editor for the current object.
        /// </summary>
        /// <param name="snmpTrapReceiverDeviceDataObject">
        /// SNMP Trap receiver data object.
        /// </param>
        public void Activate(OR.SnmpTrapReceiverDeviceDataObject snmpTrapReceiverDeviceDataObject)
        {
            // Must run before any other member; the other methods use this receiver without a null
            // check.
            this.snmpTrapReceiver = snmpTrapReceiverDeviceDataObject;
        }

        /// <summary>
        /// Validate the current new value.
        /// </summary>
        /// <param name="newValue">
        /// New value to validate.
        /// </param>
        /// <param name="showMessageBox">
        /// Flag for showing the message when invalid.
        /// </param>
        /// <returns>
        /// True if the value is valid, false otherwise.
        /// </returns>
        public bool ValidateNewValue(string newValue, bool showMessageBox)
        {
            // Single cell values are never rejected here; only the whole row is checked, in
            // ValidateDataObject.
            return true;
        }

        /// <summary>
        /// Interface method to set value of data object.
        /// </summary>
        /// <param name="dataObject">
        /// Data Object.
        /// </param>
        /// <param name="columnKey">
        /// Edited Column Key.
        /// </param>
        /// <param name="newValue">
        /// Edited value.
        /// </param>
        public void SetDataObjectValue(DataObject dataObject, string columnKey, object newValue)
        {
            var filterSettingDataObject = (OR.SnmpTrapFilterSettingDataObject)dataObject;

            // Unknown column keys are silently ignored.
            switch (columnKey)
            {
                case OidColName:
                    filterSettingDataObject.OID = (string)newValue;
                    break;
                case ValueColName:
                    filterSettingDataObject.Value = (string)newValue;
                    break;
            }
        }

        /// <summary>
        /// Interface method to create a new data object.
        /// </summary>
        /// <returns>
        /// Data Object.
        /// </returns>
        public DataObject CreateNewDataObject()
        {
            // The empty row is added to the receiver right away, so it stays in the list until it
            // is removed or filled in; a receiver without filter rules gets a Custom list first.
            var dataObject = new OR.SnmpTrapFilterSettingDataObject(string.Empty, string.Empty);
            if (null == this.snmpTrapReceiver.SnmpTrapFilterRules)
            {
                this.snmpTrapReceiver.SnmpTrapFilterRules = new OR.SnmpTrapFilterSettingDefinitionsCollectionDataObject();
                this.snmpTrapReceiver.SnmpTrapFilterRules.ListType = OR.SnmpTrapFilterListTypes.Custom;
            }

            this.snmpTrapReceiver.SnmpTrapFilterRules.SnmpTrapFilterSettings.Add(dataObject);

            return dataObject;
        }

        /// <summary>
        /// Interface method to remove a data object.
        /// </summary>
        /// <param name="dataObject">
        /// Data Object.
        /// </param>
        public void RemoveDataObject(DataObject dataObject)
        {
            var filterSetting = (OR.SnmpTrapFilterSettingDataObject)dataObject;
            // Removing a setting that is not in the list does nothing.
            if (this.snmpTrapReceiver.SnmpTrapFilterRules.SnmpTrapFilterSettings.Contains(filterSetting))
            {
                this.snmpTrapReceiver.SnmpTrapFilterRules.SnmpTrapFilterSettings.Remove(
                    (OR.SnmpTrapFilterSettingDataObject)dataObject);
            }
        }

        /// <summary>
        /// Interface method to retrieve the device lists.
        /// </summary>
        /// <returns>
        /// All properties.
        /// </returns>
        public IEnumerable<DataObject> RetrieveAllDataObjects()
        {
            // With no filter rules object, an empty sequence is returned so the grid shows no
            // rows.
            if (null != this.snmpTrapReceiver.SnmpTrapFilterRules)
            {
                return this.snmpTrapReceiver.SnmpTrapFilterRules.SnmpTrapFilterSettings;
            }

            return new DataObject[0];
        }

        /// <summary>
        /// Interface method to initialize the data row for data grid view.
        /// </summary>
        /// <param name="dataObject">
        /// Data Object.
        /// </param>
        /// <param name="dataRow">
        /// Data row.
        /// </param>
        public void InitializeDataRow(DataObject dataObject, UltraDataRow dataRow)
        {
            var filterSettingDataObject = (OR.SnmpTrapFilterSettingDataObject)dataObject;

            dataRow[OidColName] = filterSettingDataObject.OID;
            dataRow[ValueColName] = filterSettingDataObject.Value;
        }

        /// <summary>
        /// Validate the new value.
        /// </summary>
        /// <param name="dataObject">
        /// The new data object.
        /// </param>
        /// <param name="showMessageBox">
        /// The flag for showing the message when invalid.
        /// </param>
        /// <returns>
        /// True if the value is valid.
        /// </returns>
        public bool ValidateDataObject(DataObject dataObject, bool showMessageBox)
        {
            var filterSetting = (OR.SnmpTrapFilterSettingDataObject)dataObject;

            // A row is rejected only when both OID and value are empty; one of them alone is
            // enough.
            if (filterSetting.OID.Length == 0 && filterSetting.Value.Length == 0)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
