using System;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Identifies an object across sites: the object id together with the id of the server that owns
    /// the object. A local item has <see cref="Guid.Empty"/> as its server id.
    /// </summary>
    /// <remarks>
    /// Instances are stored with the binary formatter (user preferences keep dictionaries keyed by
    /// InstanceId), so the type stays serializable. It compares by value through Equals/GetHashCode and
    /// does not implement IEquatable, so dictionaries keyed by it use the object equality comparer, the
    /// comparer that the stored preferences name.
    /// </remarks>
    [Serializable]
    public sealed class InstanceId
    {
        #region Fields

        /// <summary>
        /// The id with an empty object id and an empty server id; stands for "no object".
        /// </summary>
        public static readonly InstanceId Empty = new InstanceId(Guid.Empty, Guid.Empty);

        private readonly Guid objectId;
        private readonly Guid serverId;

        #endregion

        #region Constructor

        public InstanceId(Guid objectId, Guid serverId)
        {
            this.objectId = objectId;
            this.serverId = serverId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The id of the object on its server.
        /// </summary>
        public Guid ObjectId
        {
            get { return objectId; }
        }

        /// <summary>
        /// The id of the server the object belongs to; <see cref="Guid.Empty"/> for a local object.
        /// </summary>
        public Guid ServerId
        {
            get { return serverId; }
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            var other = obj as InstanceId;
            return !ReferenceEquals(other, null) && objectId == other.objectId && serverId == other.serverId;
        }

        public override int GetHashCode()
        {
            return objectId.GetHashCode() ^ (serverId.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return objectId + ":" + serverId;
        }

        public static bool operator ==(InstanceId left, InstanceId right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            return !ReferenceEquals(left, null) && left.Equals(right);
        }

        public static bool operator !=(InstanceId left, InstanceId right)
        {
            return !(left == right);
        }

        #endregion
    }
}
