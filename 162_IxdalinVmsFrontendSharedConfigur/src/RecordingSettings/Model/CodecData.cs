/*
 * Describes the codec chosen for one stream as an int profile value plus an H.265 flag and a
 * second-stream flag, and turns it into a display name. The name comes first from numbered
 * resource strings, prefixed with the H.264 or H.265 label. Failing that, it comes from a fixed
 * switch over VcsVideoCodecProfileNew values. Equality and hashing use all three stored values.
 */
using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Resources;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    public class CodecData : IEquatable<CodecData>, IHasDisplayName
    {
        #region Constructors

        public CodecData()
        {
            Codec = (int)VcsVideoCodecProfileNew.None;
            NoSecondStream = false;
        }

        public CodecData(int profile, bool noSecondStream, bool usesH265)
        {
            Codec = profile;
            NoSecondStream = noSecondStream;
            UsesH265 = usesH265;
        }

        #endregion Constructors

        #region Public Properties

        public bool NoSecondStream { get; set; }

        public static string DisplayNameFor(int codec, bool usesH265)
        {
            return new CodecData(codec, false, usesH265).DisplayName;
        }

        public string DisplayName
        {
            get
            {
                // The resource key uses the codec number padded to two digits, so codec 7 looks up
                // CODEC_07. A name found there is prefixed with the H.264 or H.265 label and a
                // space.
                string codecResults =
                    Resource.ResourceManager.GetString(string.Format("CODEC_{0:D2}", Codec));
                if (!string.IsNullOrEmpty(codecResults))
                {
                    return string.Format((UsesH265 ? Resource.CODEC_H265 : Resource.CODEC_H264) + " " + codecResults);
                }

                switch ((VcsVideoCodecProfileNew)Codec)
                {
                    case VcsVideoCodecProfileNew.None:
                        if (NoSecondStream)
                        {
                            return Resource.CODEC_UseStream1;
                        }

                        return string.Empty;
                    case VcsVideoCodecProfileNew.UseSBPS1:
                        return Resource.CODEC_UseStream1;
                    case VcsVideoCodecProfileNew.H263:
                        return Resource.CODEC_H263;
                    case VcsVideoCodecProfileNew.CopyFromSBPS1:
                        return Resource.CODEC_CopyFromStream1;
                    case VcsVideoCodecProfileNew.MPEG2:
                        return Resource.CODEC_MPEG2;
                    case VcsVideoCodecProfileNew.H264MainLowLatency:
                        return Resource.CODEC_H264MainLowLatency;
                    // Profiles with neither a resource entry nor a case here show the unknown
                    // label with the codec number inserted.
                    default:
                        return string.Format(Resource.CODEC_Unknown, Codec);
                }
            }
        }

        public int Codec { get; set; }

        public bool UsesH265 { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override string ToString()
        {
            return DisplayName;
        }

        #endregion Public Methods

        #region Equals

        public bool Equals(CodecData other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other.NoSecondStream.Equals(NoSecondStream)
                   && (other.Codec == Codec)
                   && (other.UsesH265 == UsesH265);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(CodecData))
            {
                return false;
            }

            return Equals((CodecData)obj);
        }

        public override int GetHashCode()
        {
            // Mixes all three fields that Equals compares, so equal instances get equal hashes.
            return (NoSecondStream.GetHashCode() * 397) ^ (Codec + UsesH265.GetHashCode());
        }
        #endregion Equals
    }
}
