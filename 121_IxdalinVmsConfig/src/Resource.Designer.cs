namespace Ixdalin.Vms.Config {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Add_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Add_24")));
            }
        }

        internal static System.Drawing.Bitmap Delete_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Delete_24")));
            }
        }

        internal static string CannotGenerateUniqueName {
            get {
                return ResourceManager.GetString("CannotGenerateUniqueName");
            }
        }

        internal static string DescriptionQualityGroup {
            get {
                return ResourceManager.GetString("DescriptionQualityGroup");
            }
        }

        internal static string DescriptionQualityPlatform {
            get {
                return ResourceManager.GetString("DescriptionQualityPlatform");
            }
        }

        internal static string LEAVEOUTTOIPS {
            get {
                return ResourceManager.GetString("LEAVEOUTTOIPS");
            }
        }

        internal static string LEAVEOUTTOIPS1 {
            get {
                return ResourceManager.GetString("LEAVEOUTTOIPS1");
            }
        }

        internal static string NameAlreadyInUse {
            get {
                return ResourceManager.GetString("NameAlreadyInUse");
            }
        }

        internal static string NameMustNotBeEmpty {
            get {
                return ResourceManager.GetString("NameMustNotBeEmpty");
            }
        }

        internal static string ProfileForbiddenCharacters {
            get {
                return ResourceManager.GetString("ProfileForbiddenCharacters");
            }
        }

        internal static string TooManyCharacters {
            get {
                return ResourceManager.GetString("TooManyCharacters");
            }
        }

        internal static string ToolAddQual {
            get {
                return ResourceManager.GetString("ToolAddQual");
            }
        }

        internal static string ToolDelQual {
            get {
                return ResourceManager.GetString("ToolDelQual");
            }
        }
    }
}
