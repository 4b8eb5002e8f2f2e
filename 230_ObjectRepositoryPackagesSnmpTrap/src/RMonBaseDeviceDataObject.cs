using ObjectRepository.TypeSystem;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// Stored data class of the trap package; each property is kept in the base store under the
    /// name of its own accessor.
    /// </summary>
    [DataClassAttribute(typeof(SnmpTrapPackage))]
    public class RMonBaseDeviceDataObject : SnmpTrapBaseDeviceDataObject
    {
        /// <summary>
        /// Constructor for XML deserialization
        /// </summary>
        protected RMonBaseDeviceDataObject() { }

        /// <summary>
        /// Constructor for DataObject creation
        /// </summary>
        public RMonBaseDeviceDataObject(string name, string address ,string SnmpCommunity, bool UseOIDSuffixes,uint OIDSuffixFrom, uint OIDSuffixTo) : base(name, address)
        {
            // Unit is Kbytes.
            Multiplier = 1024;
            // The constructor parameters share names with the properties, so "this." is required
            // here or the assignments would hit the parameters.
            this.UseOIDSuffixes = UseOIDSuffixes;
            this.OIDSuffixFrom = OIDSuffixFrom;
            this.OIDSuffixTo = OIDSuffixTo;
            // The community string is kept as given; no check for null or empty is made here.
            this.SnmpCommunity = SnmpCommunity;
            // Review RM 121. Activate Events by default
            this.IDEvent = 1;
            // Review RM 121. Activate Alarms by default
            this.IDAlarmFrom = 1;
            // Setting From and To to the same value gives a range of exactly one alarm number,
            // number 1.
            this.IDAlarmTo = 1;
        }

        [DataMember]
        public string SnmpCommunity
        {
            // The key is the current accessor method, so these accessors must not be inlined or
            // moved into a shared helper, or the key would change.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint Multiplier
        {
            // A value that was never stored, or was stored as a different type, makes this
            // unboxing cast throw.
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        /// <summary>
        /// Determine if the OIDSuffixFrom and OIDSuffixTo have to be taken into account when generating the object identifier.
        /// Most vendors do not use such suffixes.
        /// </summary>
        public bool UseOIDSuffixes
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        /// <summary>
        /// Suffix used inside the object identifier when multiple instances of a certain object must be monitored.
        /// In general all sensor object's are equipped with one or more instance numbers, but for some vendors this
        /// must be specified and it must be decided if these suffixes are required or not.
        /// </summary>
        public uint OIDSuffixFrom
        {
            // No rule is enforced here that the lower suffix stays at or below the upper one.
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        /// <summary>
        /// Suffix used inside the object identifier when multiple instances of a certain object must be monitored.
        /// In general all sensor object's are equipped with one or more instance numbers this must be to specified
        /// and it must be decided if these suffixes are required or not.
        /// </summary>
        public uint OIDSuffixTo
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDEvent
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDAlarmFrom
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDAlarmTo
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
