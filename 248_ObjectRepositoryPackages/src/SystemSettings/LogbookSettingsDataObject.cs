namespace ObjectRepository.Packages.SystemSettings
{
    using System.Reflection;

    using ObjectRepository.TypeSystem;

    /// <summary>
    /// The data object that saves the configuration data of the central logging engine.
    /// </summary>
    [DataClass(typeof(SystemSettingsPackage))]
    public class LogbookSettingsDataObject : DataObject
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates these objects.
        /// </summary>
        internal LogbookSettingsDataObject()
        {
        }

        /// <summary>
        /// Gets or sets connection string.
        /// </summary>
        /// <value>The connection string.</value>
        [DataMember]
        public string ConnectionString
        {
            get
            {
                // The connection string is stored as plain text in the data object.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets connection string to the log database, which has to be imported to the current db.
        /// </summary>
        /// <value>The connection string ImportDB.</value>
        [DataMember]
        internal string ConnectionStringImportDb
        {
            get
            {
                // This is internal, so it can only be set within this assembly.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the central logging engine is automatically deleting the old entries.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the old entries should be deleted by the central logging engine; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool AutoDeleteEntriesOlderThanRetentionTime
        {
            get
            {
                // The unboxing cast assumes a value has been stored.
                return
                    (bool)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the retention time in days.
        /// </summary>
        /// <value>The retention time in days.</value>
        [DataMember]
        public int RetentionTimeInDays
        {
            get
            {
                // The unit is days. It only applies while AutoDeleteEntriesOlderThanRetentionTime
                // is true, and no range check is made here.
                return (int)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }
    }
}
