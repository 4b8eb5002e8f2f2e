/*
 * Translates status updates pushed by a DiBos server into input-state and metadata events for one
 * alarm input. The owning server calls Update with each alarm-input record that belongs to this
 * input. Update first raises InputStateChanged with the converted status. If the record carries
 * metadata, it then raises MetaDataEvent with a LogContainer that CreateLogContainer builds from
 * that metadata. SetError lets the server put the input into the error state when the connection
 * is not up. Initialize only keeps the display name, which is used in error logs.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;

namespace Ixdalin.Vms.Server.WebServices
{
    /// <summary>
    /// Class representing the DiBos Input over the DiBos Web Services.
    /// </summary>
    internal class DibosWsInput : IDibosWsDevice, IDibosInput
    {
        protected static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(DibosWsInput));
        /// <summary>
        /// Display name taken from Initialize; it only appears in log messages.
        /// </summary>
        private string name;

        /// <summary>
        /// Passed as the third argument to AddAdditionalData for the ATM and card-reader fields.
        /// The virtual-input, amount and POS entries are added without it.
        /// </summary>
        private const int AdditionalDataCharsLimit = 50;


        #region IDibosDevice

        public void Initialize(
            Guid deviceId,
            string deviceName,
            IDeviceAdapter adapter,
            IDictionary<string, object> args)
        {
            // The id, adapter and args are not kept; this input needs nothing from the server to
            // work.
            name = deviceName;
        }

        public void Stop()
        {
        }

        public void Shutdown()
        {
        }

        #endregion

        #region IDibosInput

        public event Action<IDibosInput, InputState> InputStateChanged;
        public event Action<IDibosInput, LogContainer> MetaDataEvent;

        public void SetError()
        {
            // Called by the server for every sub-device when the connection leaves the Connected
            // state.
            InputStateChanged.Raise(this, InputState.Error);
        }

        public void Update(SubDeviceInfo subDeviceInfo)
        {
            // A null record is ignored without logging.
            if (subDeviceInfo == null)
            {
                return;
            }

            if (subDeviceInfo.DeviceType == SubDeviceType.InputAlarm)
            {
                // The DeviceType check above comes before this cast, so only alarm-input records
                // reach it.
                AlarmInputInfo2 inputInfo2 = (AlarmInputInfo2) subDeviceInfo;

                // The state event is raised before the metadata event, so handlers see the new
                // state first.
                InputStateChanged.Raise(this, Converter.Convert(inputInfo2.Status));

                if (inputInfo2.Metadata != null)
                {
                    LogContainer logContainer = CreateLogContainer(inputInfo2.Metadata);

                    // CreateLogContainer returns null for metadata types it does not handle; in
                    // that case no metadata event is raised.
                    if (logContainer != null)
                    {
                        MetaDataEvent.Raise(this, logContainer);
                    }
                }
            }
            else
            {
                Logger.Error(name + ": wrong device type");
            }
        }

        /// <summary>
        /// Picks a layout by the runtime metadata type, checked in a fixed order. Every container
        /// is stamped with DateTime.UtcNow at conversion time, not with a time from the device.
        /// </summary>
        private static LogContainer CreateLogContainer(Metadata metadata)
        {
            if (metadata is VirtualInputMetadata virtualInputMetadata)
            {
                LogContainer logContainer = new LogContainer(DateTime.UtcNow);

                // All ten data strings and the external alarm id are added whether or not they are
                // empty.
                logContainer.AddAdditionalData("Data1", virtualInputMetadata.DataString1);
                logContainer.AddAdditionalData("Data2", virtualInputMetadata.DataString2);
                logContainer.AddAdditionalData("Data3", virtualInputMetadata.DataString3);
                logContainer.AddAdditionalData("Data4", virtualInputMetadata.DataString4);
                logContainer.AddAdditionalData("Data5", virtualInputMetadata.DataString5);
                logContainer.AddAdditionalData("Data6", virtualInputMetadata.DataString6);
                logContainer.AddAdditionalData("Data7", virtualInputMetadata.DataString7);
                logContainer.AddAdditionalData("Data8", virtualInputMetadata.DataString8);
                logContainer.AddAdditionalData("Data9", virtualInputMetadata.DataString9);
                logContainer.AddAdditionalData("Data10", virtualInputMetadata.DataString10);
                logContainer.AddAdditionalData("ExternalAlarmId", virtualInputMetadata.ExtAlarmId);
                return logContainer;
            }

            if (metadata is AtmMetadata atmMetadata)
            {
                LogContainer logContainer = new LogContainer(DateTime.UtcNow);

                logContainer.AddAdditionalData("AtmIdent", atmMetadata.DeviceId, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("TransactionIdent", atmMetadata.TxnNo, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("BankAccount", atmMetadata.AccountNo, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("BankCode", atmMetadata.BLZ, AdditionalDataCharsLimit);
                // Formatting with "F2" in the en-US culture gives two decimals and a dot separator
                // whatever the server culture is, e.g. 1234.5 becomes "1234.50".
                logContainer.AddAdditionalData("Amount",
                                               atmMetadata.Amount.ToString("F2",
                                                                           new System.Globalization.CultureInfo("en-US")));
                return logContainer;
            }

            if (metadata is PosMetadata posMetadata)
            {
                LogContainer logContainer = new LogContainer(DateTime.UtcNow);

                var posFields = posMetadata.Fields;

                // When Fields is null the container is still returned, just without a PosData
                // entry.
                if (posFields != null)
                {
                    System.Text.StringBuilder result = new System.Text.StringBuilder();

                    for (int index = 0; index < posFields.Length; index++)
                    {
                        // Numbers the fields from 1 and leaves a trailing separator, e.g.
                        // ["A","B"] becomes "1=A | 2=B | ".
                        result.AppendFormat("{0}={1} | ", index + 1, posFields[index]);
                    }

                    logContainer.AddAdditionalData("PosData", result.ToString());
                }

                return logContainer;
            }

            if (metadata is CardReaderMetadata cardReaderMetadata)
            {
                LogContainer logContainer = new LogContainer(DateTime.UtcNow);

                // Unlike the ATM branch, card-reader fields are added only when they are not null
                // or empty.
                if (!string.IsNullOrEmpty(cardReaderMetadata.AccountNo))
                {
                    logContainer.AddAdditionalData("BankAccount", cardReaderMetadata.AccountNo,
                                                   AdditionalDataCharsLimit);
                }

                if (!string.IsNullOrEmpty(cardReaderMetadata.BLZ))
                {
                    logContainer.AddAdditionalData("BankCode", cardReaderMetadata.BLZ, AdditionalDataCharsLimit);
                }

                if (!string.IsNullOrEmpty(cardReaderMetadata.CreditCardNo))
                {
                    logContainer.AddAdditionalData("CreditCardNumber", cardReaderMetadata.CreditCardNo,
                                                   AdditionalDataCharsLimit);
                }

                return logContainer;
            }

            Logger.Warn("Unknown DiBos MetaData event type!");

            return null;
        }


        #endregion
    }
}
