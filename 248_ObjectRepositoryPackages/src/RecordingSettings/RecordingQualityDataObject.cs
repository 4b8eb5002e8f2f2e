/*
 * Stores one set of encoder quality parameters, such as resolution code, bitrates, frame quality,
 * GOP and H.264 flags, for a platform and stream, as indexer-backed data members. The constructor
 * seeds the defaults. AliasDisplayName builds the unique display name from DisplayName, Platform
 * and Stream, while its setter writes only DisplayName. RcppCif turns the stored CIF code into an
 * RCP+ resolution index. EncodingInterval rejects values outside 1 to 60. GroupName comes from the
 * optional QualityProxy.
 */
using System;
using System.Reflection;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.RecordingSettings
{
    [DataClass(typeof(RecordingSettingsPackage))]
    public class RecordingQualityDataObject : CoreDataObject
    {
        /// <summary>
        /// Platform, Stream and BitrateOptimization are not set here and keep whatever the indexer
        /// holds. EncodingInterval passes through its validating setter, so the default 1 has to
        /// stay within 1 to 60.
        /// </summary>
        public RecordingQualityDataObject()
        {
            CIF = 1;
            Bitrate = 1024;
            MaxBitrate = 2048;
            IsDefault = false;
            EncodingInterval = 1;
            UseManualFrameQualitySettings = false;
            UseManualPFrameQualitySettings = false;
            UseManualIFrameDistanceSettings = false;
            IFrameQuality = 16;
            PFrameQuality = 18;
            Gop = GopStructureEnum.IP;
            IFrameDistance = 10;
            H264Cabac = true;
            H264Deblocking = true;
        }

        /// <summary>
        /// Reading and writing do not match: setting "Main" stores DisplayName "Main", but reading
        /// returns EncoderPlatformNameProvider.FullName("Main", Platform, Stream). The Unique
        /// constraint applies to that composed value.
        /// </summary>
        [DataMember, Unique]
        public string AliasDisplayName
        {
            get
            {
                return EncoderPlatformNameProvider.FullName(DisplayName, Platform, Stream);
            }
            set
            {
                DisplayName = value;
            }
        }

        [DataMember]
        public bool IsDefault
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool UseManualFrameQualitySettings
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool UseManualPFrameQualitySettings
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool UseManualIFrameDistanceSettings
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int IFrameDistance
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int IFrameQuality
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int PFrameQuality
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int CIF
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Several resolutions share an index: CIF and Sd240p both give 1, and CIF4 and Sd480p both
        /// give 3. No case returns 6. A stored CIF value matching none of the listed resolutions
        /// throws NotImplementedException, with the number in the message.
        /// </summary>
        public int RcppCif
        {
            get
            {
                // CIF is stored as a plain int and interpreted as VcsCIFResolution only here.
                switch ((VcsCIFResolution)CIF)
                {
                    case VcsCIFResolution.QCIF:
                        return 0;
                    case VcsCIFResolution.CIF:
                    case VcsCIFResolution.Sd240p:
                        return 1;
                    case VcsCIFResolution.CIF2:
                        return 2;
                    case VcsCIFResolution.CIF4:
                    case VcsCIFResolution.Sd480p:
                        return 3;
                    case VcsCIFResolution.D1_1_2:
                        return 4;
                    case VcsCIFResolution.D1_2_3:
                        return 5;
                    case VcsCIFResolution.Vga:
                        return 7;
                    case VcsCIFResolution.Sd144p:
                        return 8;
                    case VcsCIFResolution.Sd288p:
                        return 9;
                    case VcsCIFResolution.Sd432p:
                        return 10;
                    default:
                        throw new NotImplementedException("cannot map CIF " + CIF + " to RCP+");
                }
            }
        }

        [DataMember]
        public int Bitrate
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int MaxBitrate
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Only 1 to 60 inclusive is accepted.
        /// </summary>
        [DataMember]
        public int EncodingInterval
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set
            {
                // Example: 0 or 61 throws a plain Exception before anything is written, so the
                // previous interval stays stored.
                if (value < 1 || value > 60)
                    throw new Exception("Invalid Encoding interval");
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public GopStructureEnum Gop
        {
            // Enum members are persisted as int and cast back on read, as Platform, Stream and
            // BitrateOptimization are below.
            get { return (GopStructureEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public bool H264Deblocking
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool H264Cabac
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public EncoderPlatformEnum Platform
        {
            get { return (EncoderPlatformEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public EncoderStreamEnum Stream
        {
            get { return (EncoderStreamEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public BitrateOptimizationEnum BitrateOptimization
        {
            get { return (BitrateOptimizationEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember(Binding.Aggregate)]
        public RecordingQualityProxyDataObject QualityProxy
        {
            get { return (RecordingQualityProxyDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
        
        /// <summary>
        /// An empty string, never null, when no proxy is linked; otherwise the proxy's DisplayName.
        /// </summary>
        public string GroupName
        {
            get
            {
                if (QualityProxy == null)
                    return string.Empty;
                else
                    return QualityProxy.DisplayName;
            }
        }
    }
}
