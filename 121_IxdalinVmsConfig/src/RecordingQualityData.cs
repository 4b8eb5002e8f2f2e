/*
 * Holds an editable copy of one quality data object's settings, taken in the constructor, for the
 * quality tree. A profile is either a root with its own quality proxy, or a stream in a
 * RecordingQualityGroup. For a stream, the group supplies the name, proxy id and predefined state.
 * UpdateDataObject writes edits back to the original object, CreateDataObject writes them into a
 * new one, and CreateFrom makes an unsaved copy. Names are limited so that the full display name,
 * including the platform and stream short names, fits within AliasDisplayNameMaxLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// One recording quality profile (one stream of one platform) in the quality profiles tree: a profile of its own
    /// (root) or a stream of a group's platform. Edits stay here until the form writes them to the data object.
    /// </summary>
    internal class RecordingQualityData : IRecordingQualityData
    {
        /// <summary>Display names of qualities are at most this long, with the platform's and stream's short names.</summary>
        internal const int AliasDisplayNameMaxLength = 31;

        private bool isPredefined;

        public RecordingQualityData(RecordingQualityDataObject dataObject)
        {
            DataObject = dataObject;
            // Fixed from the data object's type at construction; a stream of a group uses the
            // group's flag instead.
            isPredefined = dataObject is RecordingQualityPredefinedDataObject;
            Name = dataObject.DisplayName;
            Platform = dataObject.Platform;
            Stream = dataObject.Stream;
            Cif = dataObject.CIF;
            EncodingInterval = dataObject.EncodingInterval;
            Bitrate = dataObject.Bitrate;
            MaxBitrate = dataObject.MaxBitrate;
            UseManualIFrameDistanceSettings = dataObject.UseManualIFrameDistanceSettings;
            IFrameDistance = dataObject.IFrameDistance;
            UseManualFrameQualitySettings = dataObject.UseManualFrameQualitySettings;
            IFrameQuality = dataObject.IFrameQuality;
            UseManualPFrameQualitySettings = dataObject.UseManualPFrameQualitySettings;
            PFrameQuality = dataObject.PFrameQuality;
            H264Cabac = dataObject.H264Cabac;
            H264Deblocking = dataObject.H264Deblocking;
            Gop = dataObject.Gop;
            BitrateOptimization = dataObject.BitrateOptimization;
        }

        private RecordingQualityData()
        {
        }

        public RecordingQualityDataObject DataObject { get; private set; }
        public RecordingQualityGroup Group { get; set; }
        public EncoderPlatformEnum Platform { get; private set; }
        public EncoderStreamEnum Stream { get; private set; }
        public int Cif { get; set; }
        public int EncodingInterval { get; set; }
        public int Bitrate { get; set; }
        public int MaxBitrate { get; set; }
        public bool UseManualIFrameDistanceSettings { get; set; }
        public int IFrameDistance { get; set; }
        public bool UseManualFrameQualitySettings { get; set; }
        public int IFrameQuality { get; set; }
        public bool UseManualPFrameQualitySettings { get; set; }
        public int PFrameQuality { get; set; }
        public bool H264Cabac { get; set; }
        public bool H264Deblocking { get; set; }
        public GopStructureEnum Gop { get; set; }
        public BitrateOptimizationEnum BitrateOptimization { get; set; }

        /// <summary>
        /// Empty for a copy made by CreateFrom, which has no data object until CreateDataObject is
        /// called.
        /// </summary>
        public Guid Id => DataObject == null ? Guid.Empty : DataObject.Id;

        public Guid QualityProxyId
        {
            get
            {
                // A stream of a group reports the group's id, so all streams of one group share a
                // proxy id. A root falls back to its data object's proxy, or to an empty id when
                // there is none.
                if (Group != null)
                {
                    return Group.Id;
                }
                return DataObject == null || DataObject.QualityProxy == null ? Guid.Empty : DataObject.QualityProxy.DataObjectId;
            }
        }

        public string Name { get; set; }

        /// <summary>A root profile shows its name; a stream of a group shows its stream.</summary>
        public string TreeName => Group == null ? Name : EncoderPlatformNameProvider.StreamName(Stream);

        /// <summary>
        /// A stream follows its group, so a stream of a predefined group counts as predefined even
        /// when its own object is not.
        /// </summary>
        public bool IsPredefined => Group != null ? Group.IsPredefined : isPredefined;
        public bool IsRootElement => Group == null;
        public bool IsGroup => false;
        public bool IsRemoved { get; set; }
        public bool SomethingChanged { get; set; }

        public void SortChildren()
        {
        }

        public IEnumerable<IRecordingQualityData> Children()
        {
            return Enumerable.Empty<IRecordingQualityData>();
        }

        public IRecordingQualityData CreateFrom(bool preservePlatform)
        {
            // MemberwiseClone copies the name and every setting. The copy then drops its data
            // object, group and predefined state and is marked changed, which makes it a new,
            // unsaved, editable root. When preservePlatform is false, the platform becomes
            // Undefined.
            var copy = (RecordingQualityData)MemberwiseClone();
            copy.DataObject = null;
            copy.Group = null;
            copy.isPredefined = false;
            copy.IsRemoved = false;
            copy.SomethingChanged = true;
            if (!preservePlatform)
            {
                copy.Platform = EncoderPlatformEnum.Undefined;
            }
            return copy;
        }

        public bool ExceedsTextLengthLimit(string newName, out int maxAllowedLength)
        {
            // The room left for a name is the maximum minus the length of the full name built from
            // an empty alias, that is, the platform and stream part alone. For example, if that
            // part were 10 characters long, names of up to 21 characters would pass.
            maxAllowedLength = AliasDisplayNameMaxLength - EncoderPlatformNameProvider.FullName(string.Empty, Platform, Stream).Length;
            return newName.Length > maxAllowedLength;
        }

        /// <summary>Roots are shown by name.</summary>
        public static int CompareTo(IRecordingQualityData x, IRecordingQualityData y)
        {
            // Uses current-culture rules on TreeName, so the order follows the text shown in the
            // tree.
            return string.Compare(x.TreeName, y.TreeName, StringComparison.CurrentCulture);
        }

        public void UpdateDataObject()
        {
            // Needs a data object; a copy from CreateFrom has none and must go through
            // CreateDataObject instead.
            WriteTo(DataObject);
        }

        /// <summary>A new root profile: its quality, in a quality proxy of its own.</summary>
        public RecordingQualityDataObject CreateDataObject()
        {
            // Platform and stream are set only here, because WriteTo never changes them on an
            // existing object.
            var dataObject = new RecordingQualityDataObject { Platform = Platform, Stream = Stream };
            WriteTo(dataObject);
            // A group's stream gets no proxy here; RecordingQualityGroup.CreateDataObject adds it
            // to the group's proxy.
            if (Group == null)
            {
                var proxy = new RecordingQualityProxyDataObject { DisplayName = Name };
                proxy.Qualities.Add(dataObject);
                dataObject.QualityProxy = proxy;
            }
            return dataObject;
        }

        private void WriteTo(RecordingQualityDataObject dataObject)
        {
            // A stream of a group stores the group's name as its own display name.
            dataObject.DisplayName = Group == null ? Name : Group.Name;
            dataObject.CIF = Cif;
            dataObject.EncodingInterval = EncodingInterval;
            dataObject.Bitrate = Bitrate;
            dataObject.MaxBitrate = MaxBitrate;
            dataObject.UseManualIFrameDistanceSettings = UseManualIFrameDistanceSettings;
            dataObject.IFrameDistance = IFrameDistance;
            dataObject.UseManualFrameQualitySettings = UseManualFrameQualitySettings;
            dataObject.IFrameQuality = IFrameQuality;
            dataObject.UseManualPFrameQualitySettings = UseManualPFrameQualitySettings;
            dataObject.PFrameQuality = PFrameQuality;
            dataObject.H264Cabac = H264Cabac;
            dataObject.H264Deblocking = H264Deblocking;
            dataObject.Gop = Gop;
            dataObject.BitrateOptimization = BitrateOptimization;
            // A root keeps its proxy's name in step with its own.
            if (Group == null && dataObject.QualityProxy != null)
            {
                dataObject.QualityProxy.DisplayName = Name;
            }
        }
    }
}
