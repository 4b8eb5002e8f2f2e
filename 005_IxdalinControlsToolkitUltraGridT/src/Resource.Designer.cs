// Strongly typed access to Resource.resx (the designer file was missing; written for the members the code reads).
namespace Ixdalin.Controls.Toolkit.UltraGridTools {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Controls.Toolkit.UltraGridTools.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        internal static System.Drawing.Bitmap StartFilter_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("StartFilter_16", Culture)));
            }
        }
        
        internal static System.Drawing.Bitmap StopFilter_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("StopFilter_16", Culture)));
            }
        }
    }
}
