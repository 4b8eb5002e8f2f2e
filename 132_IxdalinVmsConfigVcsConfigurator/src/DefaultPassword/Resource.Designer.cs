namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the default password dialog's texts and images.</summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ApplyResult => ResourceManager.GetString("ApplyResult", Culture);

        internal static string CancelButtonText => ResourceManager.GetString("CancelButtonText", Culture);

        internal static string CancellingButtonText => ResourceManager.GetString("CancellingButtonText", Culture);

        internal static string ChangingPasswordsTitleFormat => ResourceManager.GetString("ChangingPasswordsTitleFormat", Culture);

        internal static string DevicesNotReachable => ResourceManager.GetString("DevicesNotReachable", Culture);

        internal static string DialogDescription => ResourceManager.GetString("DialogDescription", Culture);

        internal static string OkButtonText => ResourceManager.GetString("OkButtonText", Culture);

        internal static string PasswordTooLong => ResourceManager.GetString("PasswordTooLong", Culture);

        internal static string PasswordsMustMatchErrorMessage => ResourceManager.GetString("PasswordsMustMatchErrorMessage", Culture);

        internal static Bitmap Decoder_24 => (Bitmap)ResourceManager.GetObject("Decoder_24", Culture);

        internal static Bitmap EncoderAssigned_24 => (Bitmap)ResourceManager.GetObject("EncoderAssigned_24", Culture);

        internal static Bitmap PasswordProtected_24 => (Bitmap)ResourceManager.GetObject("PasswordProtected_24", Culture);

        internal static Bitmap Sandglass_24 => (Bitmap)ResourceManager.GetObject("Sandglass_24", Culture);

        internal static Bitmap SetPasswordFailed_24 => (Bitmap)ResourceManager.GetObject("SetPasswordFailed_24", Culture);

        internal static Bitmap StateRedcross => (Bitmap)ResourceManager.GetObject("StateRedcross", Culture);

        internal static Bitmap StreamingGateway_24 => (Bitmap)ResourceManager.GetObject("StreamingGateway_24", Culture);

        internal static Bitmap Unprotected_24 => (Bitmap)ResourceManager.GetObject("Unprotected_24", Culture);

        internal static Bitmap VRM_24 => (Bitmap)ResourceManager.GetObject("VRM_24", Culture);
    }
}
