/*
 * Declares the notification options attached to an alarm setting: an email switch, the SMTP device
 * and recipients, three obsolete SMS members, the notification text and flags for which alarm
 * details to include. No property holds a field of its own. Each accessor reads or writes through
 * the base indexer, keyed by the accessor's own reflection handle from
 * MethodBase.GetCurrentMethod(), so storage, change handling and persistence belong to
 * CoreDataItem. The DataMember attributes mark which properties the type system registers.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class AlarmNotificationItem : CoreDataItem
    {
        [DataMember]
        public bool Email
        {
            // The cast unboxes whatever the indexer returns, so a stored value that is null or not
            // a bool throws rather than reading as false.
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public DeviceDataObject SmtpServer
        {
            // The value is converted to DataObject before the narrowing cast, so an object of
            // another DataObject subtype throws InvalidCastException here.
            get { return (DeviceDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string EmailRecipients
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// IsObsolete only marks the member in metadata; the accessors below still read and write
        /// it like any other member.
        /// </summary>
        [DataMember(IsObsolete = true)]
        public bool Sms
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(IsObsolete = true)]
        public DeviceDataObject SmsDevice
        {
            get { return (DeviceDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(IsObsolete = true)]
        public string SmsRecipients
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string NotificationText
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool Date
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AlarmTitle
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool Priority
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    
        [DataMember]
        public bool Device
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
