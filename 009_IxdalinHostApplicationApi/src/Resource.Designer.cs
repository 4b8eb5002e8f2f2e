namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.HostApplication.Api.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local.
        /// </summary>
        internal static string TimeZoneService_LocalTimeZone {
            get {
                return ResourceManager.GetString("TimeZoneService_LocalTimeZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local time zone of computer GARTEVO is installed on ({0}).
        /// </summary>
        internal static string TimeZoneService_LocalTimeZoneLongName_Arg0Description {
            get {
                return ResourceManager.GetString("TimeZoneService_LocalTimeZoneLongName_Arg0Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}:{1}) .
        /// </summary>
        internal static string TimeZoneService_TimeZone_OffsetParam {
            get {
                return ResourceManager.GetString("TimeZoneService_TimeZone_OffsetParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC.
        /// </summary>
        internal static string TimeZoneService_UtcTimeZone {
            get {
                return ResourceManager.GetString("TimeZoneService_UtcTimeZone", resourceCulture);
            }
        }
    }
}
