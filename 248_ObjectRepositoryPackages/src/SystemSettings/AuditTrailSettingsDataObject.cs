namespace ObjectRepository.Packages.SystemSettings
{
    using System.Reflection;

    using ObjectRepository;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// A data object that saves the audittrail settings.
    /// </summary>
    [DataClass(typeof(SystemSettingsPackage))]
    public class AuditTrailSettingsDataObject : DataObject
    {
        /// <summary>
        /// The constructor is internal, so instances are created inside this assembly.
        /// </summary>
        internal AuditTrailSettingsDataObject()
        {
        }

        /// <summary>
        /// Gets or sets the number of days for which the auditrail entries are to be stored.
        /// </summary>
        /// <value>The number of days for which the auditrail entries are to be stored.</value>
        [DataMember]
        public int MaximumRetentionTime
        {
            get
            {
                // The unboxing cast assumes a value has been stored, because a missing value would
                // throw. The unit is days.
                return (int)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the audit trail is enabled.
        /// </summary>
        /// <value><c>true</c> if the audit trail is enabled; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool AuditTrailRecordingEnabled
        {
            get
            {
                // The unboxing cast to bool assumes a value has been stored.
                return (bool)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the audit trail culture.
        /// </summary>
        /// <value>The name of the culture.</value>
        [DataMember]
        public string AuditTrailCulture
        {
            get
            {
                // This holds a culture name. The shown code does not check its format.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }
    }
}
