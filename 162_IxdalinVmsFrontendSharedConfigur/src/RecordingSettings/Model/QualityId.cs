/*
 * Builds a comparable key for a recording quality from its data object id and a stream number
 * mapped from the recording stream. The constructor copies the fields from QualityData and maps
 * the stream. ToString, Equals and GetHashCode use the stream number only for stream variants, so
 * a quality that is not a stream variant matches on its id alone.
 */
using ObjectRepository.Packages.RecordingSettings;
using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>
    /// the Stream variant of a quality
    /// </summary>
    public class QualityId
    {
        /// <summary>
        /// constructor for stream variant
        /// </summary>
        public QualityId(QualityData quality, RecordingStreamEnum stream)
        {
            if (quality == null)
            {
                throw new ArgumentNullException(nameof(quality));
            }

            DataObjectId = quality.DataObjectId;
            QualityName = quality.DisplayName;
            IsStreamVariant = quality.IsStreamVariant;
            // Stream is set for every quality, but the other members read it only when
            // IsStreamVariant is true.
            Stream = MapStream(stream);
        }

        public static int MapStream(RecordingStreamEnum stream)
        {
            switch (stream)
            {
                case RecordingStreamEnum.PRIMARY:
                // PRIMARY and ALARM both give 1, so stream variants built from either compare
                // equal.
                case RecordingStreamEnum.ALARM:
                    return 1;
                case RecordingStreamEnum.SECONDARY:
                    return 2;
                // Any other enum value throws, which also makes the constructor fail.
                default:
                    throw new NotImplementedException("stream " + stream.ToString() + " not implemented");
            }
        }

        public string QualityName { get; private set; }
        public Guid DataObjectId { get; private set; }
        public bool IsStreamVariant { get; private set; }
        public int Stream { get; private set; }

        public override string ToString()
        {
            // A stream variant named "High" on SECONDARY prints "High,2", and a quality that is
            // not a stream variant prints just "High".
            return this.QualityName + (IsStreamVariant ? "," + Stream.ToString() : "");
        }

        protected bool Equals(QualityId other)
        {
            if (other == null)
            {
                return false;
            }

            if (IsStreamVariant && other.IsStreamVariant)
            {
                return this.DataObjectId.Equals(other.DataObjectId) && this.Stream == other.Stream;
            }
            else if (!IsStreamVariant && !other.IsStreamVariant)
            {
                return this.DataObjectId.Equals(other.DataObjectId);
            }
            // A stream variant never equals a quality that is not one, even when both share a
            // DataObjectId.
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            // Because the types must match exactly, an instance of a subclass never equals a base
            // instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((QualityId)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                if (IsStreamVariant)
                {
                    return (DataObjectId.GetHashCode() * 397) ^ Stream;
                }
                else
                {
                    // XOR with 0 leaves the hash unchanged, so the hash depends on the id alone,
                    // which matches Equals ignoring Stream here.
                    return (DataObjectId.GetHashCode() * 397) ^ 0;
                }
            }
        }
    }
}
