/*
 * Holds one encoder quality preset. The display name and Guid id are fixed at construction, and
 * the encoding parameters are filled in afterwards by QualityPresetAccessor.SetPresetAttributes.
 * The numeric settings and the GOP structure are plain properties where the last write wins. CABAC
 * and deblocking are write-once-consistent instead: each has an "is set" flag, the first TrySet
 * stores its value, and a later TrySet with a different value returns false and changes nothing.
 * The TryGet methods report whether a value was ever stored, so callers can tell "unset" apart
 * from false. ToString renders all fields as one comma-separated line for diagnostics.
 */
using ObjectRepository.Packages.RecordingSettings;
using System;
using System.Text;
using ObjectRepository.Packages;

namespace ObjectRepository.Vms.QualityPreset
{
    internal class QualityPreset : IQualityPreset
    {
        private readonly string qualityName;
        private readonly Guid qualityId;

        private int resolution;
        private int encodingInterval;
        private int bandwidthAvg;
        private int bandwidthMax;
        private int iFrameDistance;
        private int pFrameQuantizer;
        private int iFrameQuantizer;

        /// <summary>
        /// Tells "never set" apart from a stored false in cabac. No member resets it, so once true
        /// it stays true.
        /// </summary>
        private bool cabacIsSet;
        private bool cabac;
        /// <summary>
        /// Same role for deblocking as cabacIsSet has for cabac.
        /// </summary>
        private bool deblockingIsSet;
        private bool deblocking;

        private GopStructureEnum gop;

        public QualityPreset(string qualityName, Guid qualityId)
        {
            this.qualityName = qualityName;
            this.qualityId = qualityId;
        }

        public string QualityName
        {
            get
            {
                return qualityName;
            }
        }
        internal Guid QualityId
        {
            get
            {
                return qualityId;
            }
        }
        /// <summary>
        /// Returns the same value as QualityName; there is no separate preset name.
        /// </summary>
        public string PresetName
        {
            get
            {
                return qualityName;
            }
        }
        public int Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                resolution = value;
            }
        }
        public int EncodingInterval
        {
            get
            {
                return encodingInterval;
            }
            set
            {
                encodingInterval = value;
            }
        }
        public int BandwidthAvg
        {
            get
            {
                return bandwidthAvg;
            }
            set
            {
                bandwidthAvg = value;
            }
        }
        public int BandwidthMax
        {
            get
            {
                return bandwidthMax;
            }
            set
            {
                bandwidthMax = value;
            }
        }
        public int IFrameDistance
        {
            get
            {
                return iFrameDistance;
            }
            set
            {
                iFrameDistance = value;
            }
        }
        public int IFrameQuantizer
        {
            get
            {
                return iFrameQuantizer;
            }
            set
            {
                iFrameQuantizer = value;
            }
        }
        /// <summary>
        /// When nothing has been stored, the out value is false and so is the return value. Callers
        /// must check the return value before trusting the out value.
        /// </summary>
        public bool TryGetCabac(out bool cabac)
        {
            cabac = false;
            if (!cabacIsSet)
            {
                return false;
            }
            cabac = this.cabac;
            return true;
        }
        /// <summary>
        /// Storing the same value again succeeds; only a different value is refused. Example:
        /// TrySetCabac(true) returns true, a second TrySetCabac(true) returns true, then
        /// TrySetCabac(false) returns false and cabac stays true.
        /// </summary>
        public bool TrySetCabac(bool cabac)
        {
            if (cabacIsSet)
            {
                if (cabac != this.cabac)
                {
                    return false;
                }
            }
            cabacIsSet = true;
            this.cabac = cabac;
            return true;
        }
        /// <summary>
        /// Follows the same unset and out-value rules as TryGetCabac.
        /// </summary>
        public bool TryGetDeblocking(out bool deblocking)
        {
            deblocking = false;
            if (!deblockingIsSet)
            {
                return false;
            }
            deblocking = this.deblocking;
            return true;
        }
        /// <summary>
        /// Follows the same rule as TrySetCabac: the first value sticks, a repeat of it succeeds,
        /// and a different value returns false.
        /// </summary>
        public bool TrySetDeblocking(bool deblocking)
        {
            if (deblockingIsSet)
            {
                if (deblocking != this.deblocking)
                {
                    return false;
                }
            }
            deblockingIsSet = true;
            this.deblocking = deblocking;
            return true;
        }
        public GopStructureEnum GopStructure
        {
            get
            {
                return gop;
            }
            set
            {
                gop = value;
            }
        }
        public int PFrameQuantizer
        {
            get { return pFrameQuantizer; }
            set { pFrameQuantizer = value; }
        }

        public BitrateOptimizationEnum BitrateOptimization { get; set; }
        /// <summary>
        /// QualityPresetAccessor.GetPresets overwrites this for every preset in a list, setting it
        /// to 0 or to 86400 seconds.
        /// </summary>
        public int AveragingPeriod { get; set; } // sec

        /// <summary>
        /// Fields appear in a fixed order, and CABAC or deblocking prints "none" while unset. A
        /// fresh preset named "X" starts "preset: qualityName=X,bandwidthAvg=0,...".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("preset: qualityName={0}", qualityName);
            sb.AppendFormat(",bandwidthAvg={0}", bandwidthAvg);
            sb.AppendFormat(",bandwidthMax={0}", bandwidthMax);
            sb.AppendFormat(",encodingInterval={0}", encodingInterval);
            sb.AppendFormat(",iFrameDistance={0}", iFrameDistance);
            sb.AppendFormat(",iFrameQuantizer={0}", iFrameQuantizer);
            sb.AppendFormat(",pFrameQuantizer={0}", pFrameQuantizer);
            sb.AppendFormat(",resolution={0}", resolution);
            sb.AppendFormat(",cabac={0}", cabacIsSet ? cabac.ToString() : "none");
            sb.AppendFormat(",deblocking={0}", deblockingIsSet ? deblocking.ToString() : "none");
            sb.AppendFormat(",gop={0}", gop.ToString());
            sb.AppendFormat(",bitRateOptimization={0}", BitrateOptimization);
            sb.AppendFormat(",averagingPeriod={0}", AveragingPeriod);
            return sb.ToString();
        }
    }
}
