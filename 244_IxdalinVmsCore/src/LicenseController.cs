using System;
using log4net;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Holds the licence status of the server. RefreshLicenseStatus asks the licence source again;
    /// without a valid licence the server runs on unlicensed.
    /// </summary>
    public sealed class LicenseController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseController));
        private static readonly LicenseController instance = new LicenseController(new LicenseSource());

        private readonly LicenseSource licenseSource;
        private bool isLicensed;

        private LicenseController(LicenseSource licenseSource)
        {
            this.licenseSource = licenseSource;
        }

        /// <summary>Whether the last refresh found a valid licence.</summary>
        public bool IsLicensed => isLicensed;

        public static LicenseController Instance
        {
            get { return instance; }
        }

        public void RefreshLicenseStatus()
        {
            string reason;
            isLicensed = licenseSource.TryValidate(out reason);
            if (isLicensed)
            {
                Logger.Info("License status refreshed: licensed.");
            }
            else
            {
                Logger.WarnFormat("License status refreshed: no valid license ({0}). The server runs unlicensed.", reason);
            }
        }
    }
}
