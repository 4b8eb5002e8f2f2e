namespace Ixdalin.Vms.Config.RecordingSettings {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        public Resources() {
        }

        private static global::System.Resources.ResourceManager rm;
        private static System.Reflection.Assembly assembly;
        private static string prefix;
        
        static Resources() {
            assembly = typeof(Resources).Assembly;
            prefix = null;

            foreach (var s in assembly.GetManifestResourceNames())
            {
              int i = s.ToLower().LastIndexOf("resources.resources");
              if (i >= 0 && i == s.Length - "resources.resources".Length)
              {
                prefix = s.Substring(0, i);
              }
            }

            // Why do we need to do this instead of 
            //  new ResourceManager(exe.GetType());
            // Because GetType points to the baseClass or to the derived class, depends on
            // what we are calling as this is static.
            rm = new global::System.Resources.ResourceManager(prefix + "Resources", assembly);
        }

        internal static string AuxWrongFormat {
            get {
                return Resources.GetString("IDS_AUXWRONGFORMAT");
            }
        }
        
        internal static string AuxNumberOverflow {
            get {
                return Resources.GetString("IDS_AUX_NUMBER_OVERFLOW");
            }
        }
        
        internal static string AuxFormattingFailed {
            get {
                return Resources.GetString("IDS_AUX_FORMATTING_FAILED");
            }
        }
        
        internal static string ClearPosition {
            get {
                return Resources.GetString("IDS_CLEAR_POSITION");
            }
        }
        
        internal static string ClearCommand {
            get {
                return Resources.GetString("IDS_CLEAR_COMMAND");
            }
        }
        
        internal static string AuxNotSent {
            get {
                return Resources.GetString("IDS_AUXCMDNOTSENT");
            }
        }
        
        internal static string PreposNotSent {
            get {
                return Resources.GetString("IDS_PREPOSNOTSENT");
            }
        }
        
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }        

        internal static System.Drawing.Bitmap GetBitmap(string name)
        {
            return (System.Drawing.Bitmap)Resources.GetObject(name + ".png", typeof(System.Drawing.Bitmap));
        }

        private static object GetObject(string name, Type type)
        {
            System.IO.Stream str = assembly.GetManifestResourceStream(prefix + name);
            return Activator.CreateInstance(type, new object[] {str});
        }
    }
}
