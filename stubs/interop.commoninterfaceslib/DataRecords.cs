// Stand-in for the data records of interop.commoninterfaceslib that a DiBos input's status change carries
// (IInputInfo2.Data): virtual input, ATM, POS and card reader data. Only the members the callers read.
namespace interop.commoninterfaceslib
{
    public class VirtualInputRecord
    {
        public string DataString1 { get; set; }
        public string DataString2 { get; set; }
        public string DataString3 { get; set; }
        public string DataString4 { get; set; }
        public string DataString5 { get; set; }
        public string DataString6 { get; set; }
        public string DataString7 { get; set; }
        public string DataString8 { get; set; }
        public string DataString9 { get; set; }
        public string DataString10 { get; set; }
        public int ExtAlarmId { get; set; }
    }

    public class ATMDataRecord
    {
        public string DeviceID { get; set; }
        public string TxnNo { get; set; }
        public string AccountNo { get; set; }
        public string BLZ { get; set; }
        public decimal Amount { get; set; }
    }

    public class POSDataRecord
    {
        /// <summary>An object[] of the fields, as the COM variant carries it.</summary>
        public object Fields { get; set; }
    }

    public class CardReaderRecord
    {
        public string AccountNo { get; set; }
        public string BLZ { get; set; }
        public string CreditCardNo { get; set; }
    }
}
