using System;
using System.Collections.Generic;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;
using Infragistics.Win.UltraWinDataSource;
using log4net;
using ObjectRepository;
using OR = ObjectRepository.Packages.SnmpTrap;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// The device editor for SNMP trap ip range lists.
    /// </summary>
    internal class SnmpTrapDeviceIpRangeEditor : ISnmpTrapDeviceEditor<DataObject>
    {
        #region Constant

        /// <summary>
        /// Column name: range from.
        /// </summary>
        private const string RangeFromColName = "RangeFrom";

        /// <summary>
        /// Column name: range to.
        /// </summary>
        private const string RangeToColName = "RangeTo";

        #endregion Constant

        /// <summary>
        /// Used only to log which receiver is activated.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SnmpTrapDeviceIpRangeEditor));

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
            Logger.DebugFormat("SnmpTrapReceiverDeviceDataObject: {0}", snmpTrapReceiverDeviceDataObject);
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
            // A single cell is valid when it is an IP address or a DNS name, and invalid when it
            // is empty.
            return ValidateRangeIpAddress(newValue, showMessageBox);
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
            var addressDeviceObject = (OR.SnmpTrapDeviceRangeDataObject)dataObject;

            switch (columnKey)
            {
                case RangeFromColName:
                    addressDeviceObject.RangeFrom = (string)newValue;
                    break;
                case RangeToColName:
                    addressDeviceObject.RangeTo = (string)newValue;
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
            // The empty range is added to the receiver's list right away, before any validation; a
            // receiver without an address list gets one first.
            var dataObject = new OR.SnmpTrapDeviceRangeDataObject(string.Empty, string.Empty);
            if (null == this.snmpTrapReceiver.NetworkAddressList)
            {
                this.snmpTrapReceiver.NetworkAddressList = new OR.SnmpTrapDeviceListDataObject();
            }

            this.snmpTrapReceiver.NetworkAddressList.SnmpTrapDeviceList.Add(dataObject);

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
            var deviceRange = (OR.SnmpTrapDeviceRangeDataObject)dataObject;
            // Removing a range that is not in the list does nothing.
            if (this.snmpTrapReceiver.NetworkAddressList.SnmpTrapDeviceList.Contains(deviceRange))
            {
                this.snmpTrapReceiver.NetworkAddressList.SnmpTrapDeviceList.Remove(
                    (OR.SnmpTrapDeviceRangeDataObject)dataObject);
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
            // Returns an empty sequence when the receiver has no address list.
            if (null != this.snmpTrapReceiver.NetworkAddressList)
            {
                return this.snmpTrapReceiver.NetworkAddressList.SnmpTrapDeviceList;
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
            var addressDeviceObject = (OR.SnmpTrapDeviceRangeDataObject)dataObject;

            dataRow[RangeFromColName] = addressDeviceObject.RangeFrom;
            dataRow[RangeToColName] = addressDeviceObject.RangeTo;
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
            var addressDeviceObject = (OR.SnmpTrapDeviceRangeDataObject)dataObject;

            // Both ends are checked on their own; nothing checks that From comes before To.
            if (ValidateRangeIpAddress(addressDeviceObject.RangeFrom, showMessageBox)
                && ValidateRangeIpAddress(addressDeviceObject.RangeTo, showMessageBox))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validate the current new value.
        /// </summary>
        /// <param name="rangeIpAddress">
        /// Range IP address to validate.
        /// </param>
        /// <param name="showMessageBox">
        /// Flag for showing the message when invalid.
        /// </param>
        /// <returns>
        /// True if the value is valid, false otherwise.
        /// </returns>
        private static bool ValidateRangeIpAddress(string rangeIpAddress, bool showMessageBox)
        {
            // check if it is empty
            // check if it is valid IP address format
            if (!string.IsNullOrEmpty(rangeIpAddress))
            {
                // Host names are accepted as well as IP addresses.
                if (IpAddress.IsValid(rangeIpAddress) || DnsName.IsValid(rangeIpAddress))
                {
                    return true;
                }                
            }

            if (showMessageBox)
            {
                // BeginInvoke shows the error without blocking the calling grid event.
                GuiHost.MessageBox.BeginInvokeShowError(
                    string.Format(Properties.Resources.IDS_INVALID_NETWORKADDRESS, rangeIpAddress));
            }

            return false;
        }

        #endregion Methods
    }
}
