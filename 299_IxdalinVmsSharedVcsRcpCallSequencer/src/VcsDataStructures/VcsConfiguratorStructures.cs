using System;
using System.Collections.Generic;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>How an encoder manages its recordings: by itself (autarkic) or together with a second recorder.</summary>
    public enum VcsRecordingManagement
    {
        eAutarkicManagement = 0,
        eDualManagement = 1,
    }

    /// <summary>The medium an encoder records to.</summary>
    public enum VcsStorageMediumType
    {
        Unknown = 0,
        Local = 1,
        Iscsi = 2,
    }

    /// <summary>The recording profile a profile index of an encoder stands for.</summary>
    public enum RecordingProfileType
    {
        ff_Camera1 = 0,
        ff_Camera2 = 1,
    }

    /// <summary>A recording partition of an encoder's camera.</summary>
    public class VcsPartition
    {
        public int Index { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The base operation mode of a coder (set per stream); bit 24 marks a rotated image.</summary>
    public enum VcsBaseOperationMode : uint
    {
        AvcLive = 0,
        AvcRstp = 1,
        AvcRstpArc = 2,
        AvcRstp3Retrans = 3,
        AvcArc = 4,
        Mpeg4Retrans = 5,
        AvcHttpRetrans = 6,
        AvcStandard3Retrans = 7,
        MpegDualHttp = 8,
        MainDualData = 9,
    }

    /// <summary>The SD resolutions a coder supports, one bit each.</summary>
    [Flags]
    public enum VcsSpatialResolutionFlag
    {
        None = 0,
        Qcif = 1,
        Cif = 2,
        TwoCif = 4,
        HalfD1 = 8,
        D1 = 16,
        Vga = 32,
    }

    /// <summary>
    /// The capability list of an encoder (read over RCP+): per video input the coder index of each stream, and per
    /// capability index the SD resolutions it supports. Payload: count of inputs, per input its stream count and
    /// coder indices (16 bit each), then count of resolution entries, each index and flags (32 bit).
    /// </summary>
    public class VcsCapabilityList : IRcpInputStreamAssignable
    {
        private readonly Dictionary<int, List<int>> coderIndices = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, VcsSpatialResolutionFlag> resolutions = new Dictionary<int, VcsSpatialResolutionFlag>();

        public void Assign(RcpInputStream payload)
        {
            coderIndices.Clear();
            resolutions.Clear();
            int inputs = payload.readUShort();
            for (int input = 1; input <= inputs; input++)
            {
                var inputCoderIndices = new List<int>();
                int streams = payload.readUShort();
                for (int i = 0; i < streams; i++)
                {
                    inputCoderIndices.Add(payload.readUShort());
                }

                coderIndices[input] = inputCoderIndices;
            }

            int entries = payload.available() >= 2 ? payload.readUShort() : 0;
            for (int i = 0; i < entries; i++)
            {
                int index = payload.readUShort();
                resolutions[index] = (VcsSpatialResolutionFlag)payload.readULong();
            }
        }

        /// <summary>The coder index of a video input's stream (0-based); 0 when the list does not name it.</summary>
        public int GetVcsCoderIndex(int videoInput, int streamIndex)
        {
            List<int> list;
            return coderIndices.TryGetValue(videoInput, out list) && streamIndex < list.Count ? list[streamIndex] : 0;
        }

        public bool GetAvailableResolutions(int index, out VcsSpatialResolutionFlag availableResolutions)
        {
            return resolutions.TryGetValue(index, out availableResolutions);
        }
    }
}

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>An encoder's firmware version (callers name it VcsEncoderFirmwareVersion.Version).</summary>
    public static class VcsEncoderFirmwareVersion
    {
    /// <summary>
    /// An encoder's firmware version "[prefix]major.middle.minor"; parts left out are open (null) and match any value.
    /// </summary>
    public class Version
    {
        public static readonly Version Unknown = new Version(null, null, null, null);

        public Version(string prefix, int? majorVersion, int? middleVersion, int? minorVersion)
        {
            Prefix = prefix;
            MajorVersion = majorVersion;
            MiddleVersion = middleVersion;
            MinorVersion = minorVersion;
        }

        public string Prefix { get; }
        public int? MajorVersion { get; }
        public int? MiddleVersion { get; }
        public int? MinorVersion { get; }

        /// <summary>True when every part this version sets equals the other's.</summary>
        public bool IsNullOrMatches(Version other)
        {
            return other != null && (Prefix == null || Prefix == other.Prefix) && Part(MajorVersion, other.MajorVersion)
                && Part(MiddleVersion, other.MiddleVersion) && Part(MinorVersion, other.MinorVersion);
        }

        /// <summary>True when the other version is this one or later (compared part by part, open parts as 0).</summary>
        public bool MatchesComparison(Version other)
        {
            if (other == null || other.MajorVersion == null)
            {
                return false;
            }

            int[] mine = { MajorVersion ?? 0, MiddleVersion ?? 0, MinorVersion ?? 0 };
            int[] theirs = { other.MajorVersion ?? 0, other.MiddleVersion ?? 0, other.MinorVersion ?? 0 };
            for (int i = 0; i < 3; i++)
            {
                if (theirs[i] != mine[i])
                {
                    return theirs[i] > mine[i];
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Version;
            return other != null && Prefix == other.Prefix && MajorVersion == other.MajorVersion
                && MiddleVersion == other.MiddleVersion && MinorVersion == other.MinorVersion;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return MajorVersion == null ? "unknown" : $"{Prefix}{MajorVersion}.{MiddleVersion ?? 0}.{MinorVersion ?? 0}";
        }

        private static bool Part(int? mine, int? theirs)
        {
            return mine == null || mine == theirs;
        }
    }
    }
}

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>A coder's SD resolution (a quality preset's resolution value); Invalid sets none.</summary>
    public enum VcsSpatialResolution
    {
        Invalid = 0,
        Qcif = 1,
        Cif = 2,
        HalfD1 = 3,
        TwoCif = 4,
        Vga = 5,
        D1 = 6,
    }

    /// <summary>The resolutions' flags and their order from the lowest to the highest.</summary>
    public static class VcsSpatialResolutionExtensions
    {
        public static VcsSpatialResolutionFlag ToFlag(this VcsSpatialResolution resolution)
        {
            switch (resolution)
            {
                case VcsSpatialResolution.Qcif: return VcsSpatialResolutionFlag.Qcif;
                case VcsSpatialResolution.Cif: return VcsSpatialResolutionFlag.Cif;
                case VcsSpatialResolution.HalfD1: return VcsSpatialResolutionFlag.HalfD1;
                case VcsSpatialResolution.TwoCif: return VcsSpatialResolutionFlag.TwoCif;
                case VcsSpatialResolution.Vga: return VcsSpatialResolutionFlag.Vga;
                case VcsSpatialResolution.D1: return VcsSpatialResolutionFlag.D1;
                default: return VcsSpatialResolutionFlag.None;
            }
        }

        /// <summary>The next higher resolution; Invalid above D1 and for an unknown value.</summary>
        public static VcsSpatialResolution GetNextHigherResolution(this VcsSpatialResolution resolution)
        {
            return resolution >= VcsSpatialResolution.Qcif && resolution < VcsSpatialResolution.D1 ? resolution + 1 : VcsSpatialResolution.Invalid;
        }

        /// <summary>The next lower resolution; Invalid below Qcif and for an unknown value.</summary>
        public static VcsSpatialResolution GetNextLowerResolution(this VcsSpatialResolution resolution)
        {
            return resolution > VcsSpatialResolution.Qcif && resolution <= VcsSpatialResolution.D1 ? resolution - 1 : VcsSpatialResolution.Invalid;
        }
    }
}

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>The answer to a firmware version read: whether it succeeded and the version read.</summary>
    public class VcsFirmwareReadResponse
    {
        public VcsFirmwareReadResponse(bool success, VcsEncoderFirmwareVersion.Version firmwareVersion)
        {
            Success = success;
            FirmwareVersion = firmwareVersion;
        }

        public bool Success { get; }

        public VcsEncoderFirmwareVersion.Version FirmwareVersion { get; }
    }
}
