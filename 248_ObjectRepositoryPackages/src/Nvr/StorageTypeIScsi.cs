/*
 * Describes an iSCSI storage type by a minor number and a text label. The minor number picks the
 * default login user name. Equality matches only two known types with the same minor number, and
 * an unknown type never equals anything.
 */
using Ixdalin.Cctv.DeviceApi.Storage;

namespace ObjectRepository.Packages.Nvr
{
    public class StorageTypeIScsi : IStorageType
    {
        public const string UserNameRoot = "root";
        public const string UserNameBvradmin = "BVRAdmin";

        public static readonly StorageTypeIScsi OTHER = new StorageTypeIScsi(0, "Other");

        private readonly bool isUnknown;
        private readonly int minor;
        private readonly string text = string.Empty;

        /// <summary>
        /// The parameterless form builds an unknown type with minor 0 and the text "other".
        /// </summary>
        public StorageTypeIScsi()
        {
            this.isUnknown = true;
            this.text = "other";
            this.minor = 0;
        }

        public StorageTypeIScsi(int minor, string text)
        {
            this.isUnknown = false;
            this.minor = minor;
            // Minor 0 always gets the text "other", whatever is passed in. For example, OTHER is
            // built as (0, "Other") but its Text reads "other", and it is still not unknown.
            this.text = this.minor == 0 ? "other" : text;
        }

        public bool IsUnknown => this.isUnknown;

        public string Text => this.text;

        public int Minor => this.minor;

        public string DefaultUserName
        {
            get
            {
                // The listed minor numbers use the BVRAdmin account and every other number uses
                // root. For example, Minor 13 gives "BVRAdmin" and Minor 12 gives "root".
                switch ( Minor )
                {
                    case 9:
                    case 10:
                    case 13:
                    case 14:
                    case 18:
                    case 19:
                    case 20:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                        return UserNameBvradmin;
                    default:
                        return UserNameRoot;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if ( obj == null || GetType() != obj.GetType() )
            {
                return false;
            }

            // An unknown instance compares unequal to everything, including itself, so unknown
            // types never match one another in lookups.
            if ( IsUnknown || ((StorageTypeIScsi)obj).IsUnknown )
            {
                return false;
            }

            return Minor == ((StorageTypeIScsi)obj).Minor;
        }

        public override int GetHashCode()
        {
            // Mixes the minor number with the unknown flag, so two known types with the same minor
            // number get the same hash, as Equals needs.
            return this.minor.GetHashCode() ^ this.isUnknown.GetHashCode();
        }

        public override string ToString()
        {
            // Example: minor 9 with text "X" prints "StorageTypeIScsi[Minor=9, Text=X]". An
            // unknown type prints "StorageTypeIScsi[Unknown]".
            var s = IsUnknown ? "[Unknown]" : $"[Minor={Minor}, Text={Text}]";
            return typeof(StorageTypeIScsi).Name + s;
        }
    }
}
