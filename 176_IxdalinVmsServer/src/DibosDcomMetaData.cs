using System;
using System.Globalization;
using System.Text;

using Ixdalin.Vms.Core;

using interop.commoninterfaceslib;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Wraps the meta data of a DiBos input event.
    /// </summary>
    /// <remarks>
    /// As the dcom channel always contains an object of the same type (since all devices are from the same 11.0 dibos core)
    /// a switch on dynamic casts for determining the exact type of the input event meta data is the best solution.
    /// </remarks>
    internal class DibosDcomMetaData
    {
        /// <summary>
        /// Holds the meta data of a DiBos event (input or command) already encapsulated as stuct or class in an object..
        /// </summary>
        private readonly object metaData;

        /// <summary>
        /// the string length limit of the length-limited additional data strings in the <see cref="LogContainer"/>.
        /// </summary>
        private const int AdditionalDataCharsLimit = 50;

        /// <summary>
        /// Initializes a new instance of the <see cref="DibosDcomMetaData"/> class.
        /// </summary>
        /// <param name="inputInfo2">The meta data thatis wrapped and transfered by this new instance.</param>
        public DibosDcomMetaData(IInputInfo2 inputInfo2)
        {
            // A null input leaves the meta data null, and CreateLogContainer then returns null.
            if (inputInfo2 != null)
            {
                metaData = inputInfo2.Data;
            }
        }

        /// <summary>
        /// Returns a <c>LogContainer</c> with additional data inside 
        /// that is customized for the specific data type that the input meta data wraps.
        /// </summary>
        /// <returns>The log container or <c>null</c> when no specific log container could be determined.</returns>
        public LogContainer CreateLogContainer()
        {
            // Sensor (virtual input) event data
            var virtualInputRecord = metaData as VirtualInputRecord;
            // Sensor strings are added without the length limit, unlike the ATM and card reader
            // fields below.
            if (virtualInputRecord != null)
            {
                var logContainer = new LogContainer(DateTime.UtcNow);
                logContainer.AddAdditionalData("Data1", virtualInputRecord.DataString1);
                logContainer.AddAdditionalData("Data2", virtualInputRecord.DataString2);
                logContainer.AddAdditionalData("Data3", virtualInputRecord.DataString3);
                logContainer.AddAdditionalData("Data4", virtualInputRecord.DataString4);
                logContainer.AddAdditionalData("Data5", virtualInputRecord.DataString5);
                logContainer.AddAdditionalData("Data6", virtualInputRecord.DataString6);
                logContainer.AddAdditionalData("Data7", virtualInputRecord.DataString7);
                logContainer.AddAdditionalData("Data8", virtualInputRecord.DataString8);
                logContainer.AddAdditionalData("Data9", virtualInputRecord.DataString9);
                logContainer.AddAdditionalData("Data10", virtualInputRecord.DataString10);
                logContainer.AddAdditionalData("ExternalAlarmId", virtualInputRecord.ExtAlarmId.ToString());
                return logContainer;
            }

            // ATM event data
            var atmDataRecord = metaData as ATMDataRecord;
            if (atmDataRecord != null)
            {
                var logContainer = new LogContainer(DateTime.UtcNow);
                // Account and bank data are truncated to AdditionalDataCharsLimit characters.
                logContainer.AddAdditionalData("AtmIdent", atmDataRecord.DeviceID, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("TransactionIdent", atmDataRecord.TxnNo, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("BankAccount", atmDataRecord.AccountNo, AdditionalDataCharsLimit);
                logContainer.AddAdditionalData("BankCode", atmDataRecord.BLZ, AdditionalDataCharsLimit);
                // Formatted with a fixed en-US culture and two decimals so the log does not depend
                // on the server locale, e.g. 1234.5 becomes "1234.50".
                logContainer.AddAdditionalData("Amount", atmDataRecord.Amount.ToString("F2", new CultureInfo("en-US")));
                return logContainer;
            }

            // PoS event data
            var posDataRecord = metaData as POSDataRecord;
            if (posDataRecord != null)
            {
                var logContainer = new LogContainer(DateTime.UtcNow);
                // Fields are numbered from 1 and each entry ends with a separator, e.g. two fields
                // "a" and "b" give "1=a | 2=b | ". Without fields the container carries no POS
                // data.
                var fields = (object[])posDataRecord.Fields;
                if (fields != null)
                {
                    var stringBuilder = new StringBuilder();
                    for (int i = 0; i < fields.Length; i++)
                    {
                        stringBuilder.AppendFormat("{0}={1} | ", i + 1, fields[i]);
                    }

                    logContainer.AddAdditionalData("PosData", stringBuilder);
                }

                return logContainer;
            }

            // EC event data
            var cardReader = metaData as CardReaderRecord;
            if (cardReader != null)
            {
                var logContainer = new LogContainer(DateTime.UtcNow);
                // Card reader fields are optional; empty or null values are skipped rather than
                // logged as blanks.
                if (!string.IsNullOrEmpty(cardReader.AccountNo))
                {
                    logContainer.AddAdditionalData("BankAccount", cardReader.AccountNo, AdditionalDataCharsLimit);
                }

                if (!string.IsNullOrEmpty(cardReader.BLZ))
                {
                    logContainer.AddAdditionalData("BankCode", cardReader.BLZ, AdditionalDataCharsLimit);
                }

                if (!string.IsNullOrEmpty(cardReader.CreditCardNo))
                {
                    logContainer.AddAdditionalData("CreditCardNumber", cardReader.CreditCardNo, AdditionalDataCharsLimit);
                }

                return logContainer;
            }

            // Any other meta data type, or none, yields no log container.
            return null;
        }
    }
}
