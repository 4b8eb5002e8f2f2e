/*
 * Represents a quality group in the tree as a quality proxy whose profiles are arranged as
 * platform folders, each holding stream profiles. Change tracking, name length checks, writing
 * back and creating a new proxy all work over the streams of every platform. CreateFrom makes a
 * deep, unsaved copy whose streams point to the new group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>A quality group (a quality proxy with a profile per platform and stream), root of its platforms.</summary>
    internal class RecordingQualityGroup : IRecordingQualityData
    {
        public RecordingQualityGroup()
        {
            Platforms = new List<RecordingQualityPlatform>();
        }

        public RecordingQualityProxyDataObject DataObject { get; set; }
        public List<RecordingQualityPlatform> Platforms { get; private set; }

        public Guid Id => DataObject == null ? Guid.Empty : DataObject.DataObjectId;
        public Guid QualityProxyId => Id;
        public string Name { get; set; }
        public string TreeName => Name;
        public bool IsPredefined { get; set; }
        public bool IsRootElement => true;
        public bool IsGroup => true;
        public bool IsRemoved { get; set; }
        public bool SomethingChanged { get; set; }

        /// <summary>The group's name or any of its profiles was changed.</summary>
        public bool SomethingChangedRecursive => SomethingChanged || Streams().Any(s => s.SomethingChanged);

        public void SortChildren()
        {
            // Platforms are ordered by OrderId, and each platform then orders its own streams.
            Platforms.Sort((x, y) => x.OrderId.CompareTo(y.OrderId));
            foreach (RecordingQualityPlatform platform in Platforms)
            {
                platform.SortChildren();
            }
        }

        public IEnumerable<IRecordingQualityData> Children()
        {
            return Platforms.Cast<IRecordingQualityData>();
        }

        public IRecordingQualityData CreateFrom(bool preservePlatform)
        {
            // The copy has no data object and is not predefined, so its streams, which take
            // IsPredefined from it, are editable.
            var copy = new RecordingQualityGroup { Name = Name, SomethingChanged = true };
            foreach (RecordingQualityPlatform platform in Platforms)
            {
                var platformCopy = new RecordingQualityPlatform { Name = platform.Name, OrderId = platform.OrderId };
                foreach (RecordingQualityData stream in platform.Streams)
                {
                    // Streams keep their platform. Pointing them at the copy makes their name,
                    // proxy id and predefined state come from the new group.
                    var streamCopy = (RecordingQualityData)stream.CreateFrom(true);
                    streamCopy.Group = copy;
                    platformCopy.Streams.Add(streamCopy);
                }
                copy.Platforms.Add(platformCopy);
            }
            return copy;
        }

        /// <summary>The name must leave room for the platform and stream names of each profile.</summary>
        public bool ExceedsTextLengthLimit(string newName, out int maxAllowedLength)
        {
            // The tightest stream limit wins. With no streams the limit stays at int.MaxValue and
            // any name passes.
            maxAllowedLength = int.MaxValue;
            foreach (RecordingQualityData stream in Streams())
            {
                int limit;
                stream.ExceedsTextLengthLimit(newName, out limit);
                maxAllowedLength = Math.Min(maxAllowedLength, limit);
            }
            return newName.Length > maxAllowedLength;
        }

        public void UpdateDataObject()
        {
            // Needs a data object; a group made by CreateFrom has none and must go through
            // CreateDataObject.
            DataObject.DisplayName = Name;
            foreach (RecordingQualityData stream in Streams())
            {
                stream.UpdateDataObject();
            }
        }

        public RecordingQualityProxyDataObject CreateDataObject()
        {
            var proxy = new RecordingQualityProxyDataObject { DisplayName = Name };
            foreach (RecordingQualityData stream in Streams())
            {
                // A stream whose Group is set makes no proxy of its own, so its quality is linked
                // to this group's proxy here.
                RecordingQualityDataObject quality = stream.CreateDataObject();
                proxy.Qualities.Add(quality);
                quality.QualityProxy = proxy;
            }
            return proxy;
        }

        private IEnumerable<RecordingQualityData> Streams()
        {
            return Platforms.SelectMany(p => p.Streams);
        }
    }
}
