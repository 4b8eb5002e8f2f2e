using System;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>
    /// A description of a network interface on a machine.
    /// </summary>
    public class NetworkInterfaceInfo : IEquatable<NetworkInterfaceInfo>
    {
        /// <summary>
        /// Null strings are stored as empty, so the properties are never null.
        /// </summary>
        public NetworkInterfaceInfo(string id, string name, string description, bool isOnline, bool isRrasCapable, bool isRrasConfigured)
        {
            Id = id ?? string.Empty;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            IsOnline = isOnline;
            IsRrasCapable = isRrasCapable;
            IsRrasConfigured = isRrasConfigured;
        }

        /// <summary>
        /// Gets the unique interface identifier, specific for the underlying system.
        /// </summary>
        /// <remarks>The non-null property value must not change.</remarks>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the unique interface name, specific for the underlying system.
        /// </summary>
        /// <remarks>The non-null property value may change at runtime.</remarks>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a free-text description of the network interface.
        /// </summary>
        /// <remarks>The non-null property value must not change.</remarks>
        public string Description { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the network interface is online.
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the interface qualifies for RRAS configuration (NAT).
        /// </summary>
        /// <remarks>
        /// Loopback interfaces are not capable.
        /// </remarks>
        public bool IsRrasCapable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether RRAS has been configured on this interface.
        /// </summary>
        public bool IsRrasConfigured { get; private set; }

        /// <summary>
        /// Equal when Id, Name and Description match; the online and routing flags are ignored, so
        /// an interface still matches after its state changes.
        /// </summary>
        public bool Equals(NetworkInterfaceInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return string.Equals(Id, other.Id) && string.Equals(Name, other.Name) && string.Equals(Description, other.Description);
        }

        /// <summary>
        /// Uses the same three fields as Equals so that equal instances hash alike; unchecked lets
        /// the multiplication wrap around instead of overflowing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Id != null ? Id.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Description != null ? Description.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{GetType().Name}(Id={Id},Name={Name},Description={Description},Online={IsOnline})";
        }
    }
}
