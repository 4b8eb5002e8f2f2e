/*
 * Acts as a folder node between a quality group and its stream profiles. It has no data object, so
 * both ids are empty and it is never a root. It sorts its streams by their stream value and cannot
 * be copied on its own, only as part of its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Config
{
    /// <summary>A platform folder of a quality group: the group's profiles (streams) of one encoder platform.</summary>
    internal class RecordingQualityPlatform : IRecordingQualityData
    {
        public RecordingQualityPlatform()
        {
            Streams = new List<RecordingQualityData>();
        }

        public List<RecordingQualityData> Streams { get; private set; }
        public int OrderId { get; set; }

        public Guid Id => Guid.Empty;
        public Guid QualityProxyId => Guid.Empty;
        public string Name { get; set; }
        public string TreeName => Name;
        public bool IsPredefined { get; set; }
        public bool IsRootElement => false;
        public bool IsGroup => true;
        public bool IsRemoved { get; set; }
        public bool SomethingChanged { get; set; }

        public void SortChildren()
        {
            // Orders streams by the Stream enum value, not by display name.
            Streams.Sort((x, y) => x.Stream.CompareTo(y.Stream));
        }

        public IEnumerable<IRecordingQualityData> Children()
        {
            return Streams.Cast<IRecordingQualityData>();
        }

        public IRecordingQualityData CreateFrom(bool preservePlatform)
        {
            // RecordingQualityGroup.CreateFrom builds new platform folders itself and never calls
            // this.
            throw new NotSupportedException("a platform is copied with its group");
        }

        /// <summary>Platform names are not edited.</summary>
        public bool ExceedsTextLengthLimit(string newName, out int maxAllowedLength)
        {
            maxAllowedLength = int.MaxValue;
            return false;
        }
    }
}
