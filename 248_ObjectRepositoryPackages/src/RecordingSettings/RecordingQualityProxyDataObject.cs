/*
 * Keeps one named group of recording-quality entries as a repository data object and answers
 * questions about that group. The stored fields (the display name, the composite Qualities
 * collection and the default flags) are read and written through the base indexer, keyed by the
 * running accessor's MethodInfo. The derived flags, GetQuality and Contains all work by walking
 * Qualities. GetQuality picks the entry to use for a platform and stream, first looking for an
 * exact match and then falling back to an active platform.
 */
using Ixdalin.Cctv.DeviceApi.Config;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.RecordingSettings
{
    [DataClass(typeof(RecordingSettingsPackage))]
    public class RecordingQualityProxyDataObject : DataObject
    {
        [DataMember]
        public string DisplayName
        {
            get { return (string)base[MethodInfo.GetCurrentMethod()]; }
            set { base[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(RecordingQualityDataObject), Binding.Composite)]
        public ValueCollection<RecordingQualityDataObject> Qualities
        {
            // Each read builds a new ValueCollection wrapper over the stored value, with this
            // object as owner, so every loop below gets its own wrapper.
            get { return new ValueCollection<RecordingQualityDataObject>(base[MethodInfo.GetCurrentMethod()], this); }
        }

        [DataMember]
        public bool IsDefault
        {
            get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
            set { base[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsDefaultStream1
        {
            get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
            set { base[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsDefaultStream2
        {
            get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
            set { base[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsDefaultStream3
        {
            get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
            set { base[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// True when any member's platform falls in the enum range from IxdalinMaxiDomeSingle to
        /// EvidLeon inclusive. This depends on the enum's declared order.
        /// </summary>
        public bool IsGroupVersion2
        {
            get 
            {
                foreach (RecordingQualityDataObject qualityDo in Qualities)
                {
                    if (qualityDo.Platform >= EncoderPlatformEnum.IxdalinMaxiDomeSingle
                        && qualityDo.Platform <= EncoderPlatformEnum.EvidLeon)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsGroup
        {
            // An empty or single-entry collection is not a group; two or more entries are.
            get { return Qualities.Count > 1; }
        }

        public bool IsUseStream1
        {
            get
            {
                // Only a single-entry group can qualify, and that entry must be predefined with
                // QualityType NoAdaptation.
                if (Qualities.Count != 1)
                {
                    return false;
                }

                foreach (RecordingQualityDataObject qualityDo in Qualities)
                {
                    RecordingQualityPredefinedDataObject predefinedDo = qualityDo as RecordingQualityPredefinedDataObject;

                    if (predefinedDo != null && predefinedDo.QualityType == DefaultRecordingQuality.NoAdaptation)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsPredefined
        {
            get
            {
                foreach (RecordingQualityDataObject qualityDo in Qualities)
                {
                    // The loop returns on its first pass, so only the first entry's type decides
                    // the result; an empty collection gives false.
                    return qualityDo is RecordingQualityPredefinedDataObject;
                }

                return false;
            }
        }

        /// <summary>
        /// The first pass runs in collection order, and an entry with an Undefined platform is
        /// returned as soon as it is reached, even if a later entry matches exactly. For example,
        /// with entries [Undefined, X/Stream1], a request for X/Stream1 returns the Undefined
        /// entry. If nothing matches, the function returns null.
        /// </summary>
        public RecordingQualityDataObject GetQuality(EncoderPlatformEnum platform, EncoderStreamEnum stream, EncoderPlatformEnum activePlatform)
        {
            foreach (RecordingQualityDataObject qualityDo in Qualities)
            {
                if (qualityDo.Platform == EncoderPlatformEnum.Undefined)
                {
                    return qualityDo;
                }

                if (qualityDo.Platform == platform && DoesStreamMatch(qualityDo.Stream, stream))
                {
                    return qualityDo;
                }
            }

            // The fallback runs only when the exact platform found nothing and a real active
            // platform is given; it uses the same stream rule.
            if (activePlatform != EncoderPlatformEnum.Undefined)
            {
                foreach (RecordingQualityDataObject qualityDo in Qualities)
                {
                    if (qualityDo.Platform == activePlatform && DoesStreamMatch(qualityDo.Stream, stream))
                    {
                        return qualityDo;
                    }
                }
            }

            return null;
        }

        private bool DoesStreamMatch(EncoderStreamEnum dataObjectStream, EncoderStreamEnum requestedStream)
        {
            // The match is one-way: a Stream3 request accepts a Stream2 entry, but a Stream2
            // request does not accept a Stream3 entry.
            return (dataObjectStream == requestedStream) || ((requestedStream == EncoderStreamEnum.Stream3) && (dataObjectStream == EncoderStreamEnum.Stream2));
        }

        public bool Contains(RecordingQualityDataObject qualityDo)
        {
            foreach (RecordingQualityDataObject thisDo in Qualities)
            {
                // Equals is called on the argument, so qualityDo must be non-null whenever
                // Qualities has entries.
                if (qualityDo.Equals(thisDo))
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // The text form is the DisplayName alone; the qualities and flags are not shown.
            return DisplayName;
        }
    }
}
