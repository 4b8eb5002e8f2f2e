/*
 * Dial-up variant of the SMS device record, adding format, protocol and provider credentials to
 * the inherited fields. Like its base, it has no backing fields: each accessor reads or writes the
 * inherited indexer, keyed by the accessor's own MethodBase.
 */
namespace ObjectRepository.Packages.Sms
{
    using ObjectRepository;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Devices;

    [DataClass( typeof( SmsPackage ) )]
    internal class DialUpDataObject : SmsDataObject
    {
        [DataMember]
        public int Format
        {
            // GetCurrentMethod yields the getter get_Format, not the property; the int cast
            // unboxes whatever the indexer returns, so a null or non-int value throws here.
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int Protocol
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string ProviderDialString
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string ProviderPassword
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
