namespace ObjectRepository.Packages.SystemSettings
{
    using System.Reflection;

    using ObjectRepository.Packages.Core;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// The data object that saves the port mapping configuration data.
    /// </summary>
    [DataClass(typeof(SystemSettingsPackage))]
    [InstanceLimit(1)]
    public class PortMappingSettingsDataObject : DataObject
    {
        /// <summary>
        /// Gets or sets the IPv4 address of the local host.
        /// </summary>
        /// <value>The IPv4 address.</value>
        [DataMember]
        public string ServerLocalAddress
        {
            get
            {
                // InstanceLimit(1) allows at most one object of this class. Values are stored as
                // plain strings and not checked.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the external IPv4 address or the DNS name of the local host.
        /// </summary>
        /// <value>The IPv4 address or the DNS name.</value>
        [DataMember]
        public string ServerExternalAddressOrDnsName
        {
            get
            {
                // This may hold an IPv4 address or a DNS name, so it is not parsed as an address.
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the port mapping is enabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the port mapping is enabled; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool PortMappingEnabled
        {
            get
            {
                // The unboxing cast assumes a value has been stored.
                return (bool)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets the child port ranges.
        /// </summary>
        /// <value>The port ranges.</value>
        [DataMember(typeof(PortRangeDataObject), Binding.Composite)]
        public ValueCollection<PortRangeDataObject> PortRanges
        {
            get
            {
                // Port ranges are held as relations to separate PortRangeDataObject instances. A
                // new wrapper is returned on each get.
                return new ValueCollection<PortRangeDataObject>(
                    this[MethodBase.GetCurrentMethod()],
                    this);
            }
        }
    }
}
