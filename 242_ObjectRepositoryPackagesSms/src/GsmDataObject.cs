/*
 * GSM variant of the SMS device record, adding a PIN string that is stored, like every field here,
 * through the inherited indexer.
 */
namespace ObjectRepository.Packages.Sms
{
    using ObjectRepository;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Devices;

    [DataClass( typeof( SmsPackage ) )]
    internal class GsmDataObject : SmsDataObject
    {
        [DataMember]
        public string Pin
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
