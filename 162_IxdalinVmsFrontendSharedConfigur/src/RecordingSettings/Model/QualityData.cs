/*
 * Wraps either a repository recording quality profile or a placeholder that carries only a display
 * name, so both can sit in the same list. Identity rests on DataObjectId, which is Guid.Empty for
 * every placeholder, so placeholders also compare display names to stay apart. StreamQualityData
 * pairs one of these entries with a Modifiable flag, and its equality needs both parts to match.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>A recording quality profile (the repository's quality proxy) as the recording settings page lists it.</summary>
    public class QualityData : IEquatable<QualityData>, IHasDisplayName
    {
        /// <summary>
        /// Read only while Proxy is null; once a proxy is set, DisplayName comes from the proxy and
        /// this value is ignored.
        /// </summary>
        private readonly string displayName;

        /// <summary>
        /// Leaves both the proxy and the name null, so DisplayName yields an empty string and
        /// DataObjectId yields Guid.Empty.
        /// </summary>
        public QualityData()
        {
        }

        /// <summary>An entry that stands for no profile (e.g. "no modification").</summary>
        public QualityData(string displayName)
        {
            this.displayName = displayName;
        }

        public QualityData(RecordingQualityProxyDataObject proxy)
        {
            Proxy = proxy;
        }

        public RecordingQualityProxyDataObject Proxy { get; private set; }

        public bool IsNull => Proxy == null;

        public Guid DataObjectId => IsNull ? Guid.Empty : Proxy.DataObjectId;

        public string DisplayName => IsNull ? displayName ?? string.Empty : Proxy.DisplayName;

        public bool IsStreamVariant => !IsNull && Proxy.IsGroup;

        public bool GroupVersion2 => !IsNull && Proxy.IsGroupVersion2;

        /// <summary>
        /// Culture-aware ordering by the shown name, with a shape that fits
        /// Comparison&lt;QualityData&gt; for List.Sort; a placeholder sorts by its own name.
        /// </summary>
        public static int CompareDisplayName(QualityData a, QualityData b)
        {
            return string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
        }

        public bool Equals(QualityData other)
        {
            // Profiles match on id alone; placeholders also need the same name. For example, two
            // "None" placeholders are equal, while "None" and an unnamed placeholder are not.
            return other != null && other.DataObjectId == DataObjectId && (!IsNull || other.DisplayName == DisplayName);
        }

        public override bool Equals(object obj) => Equals(obj as QualityData);

        /// <summary>
        /// Hashes only the id, so all placeholders fall into the same bucket; this stays consistent
        /// with Equals, because equal entries always share an id.
        /// </summary>
        public override int GetHashCode() => DataObjectId.GetHashCode();

        public override string ToString() => DisplayName;
    }

    /// <summary>The quality of stream 2: a profile, and whether it may be changed (not taken over from stream 1).</summary>
    public class StreamQualityData : IEquatable<StreamQualityData>, IHasDisplayName
    {
        /// <summary>
        /// A placeholder with no name that may be changed.
        /// </summary>
        public StreamQualityData()
            : this(new QualityData(), true)
        {
        }

        public StreamQualityData(QualityData quality, bool modifiable)
        {
            Quality = quality;
            Modifiable = modifiable;
        }

        public QualityData Quality { get; private set; }

        public bool Modifiable { get; private set; }

        public string DisplayName => Quality.DisplayName;

        /// <summary>
        /// The static object.Equals treats two null qualities as equal and otherwise defers to
        /// QualityData.Equals.
        /// </summary>
        public bool Equals(StreamQualityData other) => other != null && Equals(other.Quality, Quality) && other.Modifiable == Modifiable;

        public override bool Equals(object obj) => Equals(obj as StreamQualityData);

        /// <summary>
        /// Combines the profile hash with the flag, so the same profile with a different Modifiable
        /// value usually hashes differently.
        /// </summary>
        public override int GetHashCode() => Quality.GetHashCode() ^ Modifiable.GetHashCode();

        public override string ToString() => DisplayName;
    }
}
