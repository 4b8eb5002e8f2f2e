namespace ObjectRepository.Packages.SystemSettings
{
    using System.Reflection;

    using ObjectRepository;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// A data object that saves the VideoNetwork infomation.
    /// </summary>
    [DataClass(typeof(SystemSettingsPackage))]
    public class VideoNetworkDataObject : DataObject
    {
        /// <summary>
        /// Gets or sets the name of the VideoNetworkAdapter.
        /// </summary>
        /// <value>The name of the network adapter as read from the .Net Framework.</value>
        [DataMember]
        public string NetworkAdapterId
        {
            get
            {
                // Stored as a string and not validated here.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the user given name of the VideoNetworkAdapter, mainly for display.
        /// </summary>
        /// <value>
        /// The given name or a copy of the name of the network adapter as read from the .Net Framework.
        /// </value>
        [DataMember]
        public string NetworkAdapterName
        {
            get 
            {
                // The display name is kept separate from NetworkAdapterId, so renaming it does not
                // change which adapter is meant.
                return (string)this[MethodBase.GetCurrentMethod()]; 
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value; 
            }
        }

        /// <summary>
        /// Gets or sets the local host IPv4 address.
        /// </summary>
        /// <value>The local host IPv4 address.</value>
        [DataMember]
        public string LocalHostIPv4Address
        {
            get
            {
                // Stored as plain text. The shown code does not check it is a valid IPv4 address.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }
    }
}
