using System;

namespace ObjectRepository.Vms.Accessor
{
    /// <summary>
    /// Provides information if the client needs to be restarted or not.
    /// </summary>
    public class ObjectRepositoryVersion : IEquatable<ObjectRepositoryVersion>
    {
        /// <summary>
        /// Used by ObjectRepositoryAccess.
        /// Returns a version number that is always older than the last one.
        /// </summary>
        /// <returns>Null version.</returns>
        public static ObjectRepositoryVersion Null()
        {
            // Version -1 with an empty config id serves as the "no version yet"; ForceActivation
            // is set to true.
            return new ObjectRepositoryVersion(Types.ElementVersion.Invalid, Guid.Empty, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectRepositoryVersion"/> class. 
        /// </summary>
        /// <param name="version">Version to use by default.</param>
        /// <param name="configId">Config ID to set.</param>
        /// <param name="forceActivation">True if a new config is activated with force.</param>
        public ObjectRepositoryVersion(Types.ElementVersion version, Guid configId, bool forceActivation)
        {
            Version = version;
            ConfigId = configId;
            ForceActivation = forceActivation;
        }
        
        /// <summary>
        /// The version.
        /// </summary>
        public Types.ElementVersion Version { get; private set; }
        
        /// <summary>
        /// Config ID to set.
        /// </summary>
        public Guid ConfigId { get; private set; }

        /// <summary>
        /// True if a new config is activated with force.
        /// </summary>
        public bool ForceActivation { get; private set; }

        #region Eqauls/Hashcodes

        /// <summary>
        /// Equality compares Version only; ConfigId and ForceActivation are ignored, so two configs
        /// with the same version are equal.
        /// </summary>
        public bool Equals(ObjectRepositoryVersion other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Equals(other.Version, Version);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact type check, so a derived instance never equals a base instance even with
            // the same version.
            if (obj.GetType() != typeof(ObjectRepositoryVersion))
                return false;

            return Equals((ObjectRepositoryVersion)obj);
        }

        /// <summary>
        /// Hashes only Version to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Version.GetHashCode();
        }

        public static bool operator ==(ObjectRepositoryVersion left, ObjectRepositoryVersion right)
        {
            // Uses the static object.Equals, so two nulls are equal and a single null is unequal
            // without calling the instance method.
            return Equals(left, right);
        }

        public static bool operator !=(ObjectRepositoryVersion left, ObjectRepositoryVersion right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
