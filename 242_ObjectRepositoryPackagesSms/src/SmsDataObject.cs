/*
 * Abstract base holding the device name, modem speed and message type shared by the GSM and
 * dial-up records. Every read and write goes through the inherited indexer, keyed by the
 * MethodBase of the accessor that calls GetCurrentMethod.
 */
namespace ObjectRepository.Packages.Sms
{
    using ObjectRepository;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Devices;

    [DataClass( typeof( SmsPackage ) )]
    public abstract class SmsDataObject : DeviceDataObject
    {
        [DataMember]
        public string DeviceName
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int ModemSpeed
        {
            // Getter and setter pass different MethodBase keys (get_ModemSpeed versus
            // set_ModemSpeed), so a value set is only read back if the indexer pairs them.
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int MessageType
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
