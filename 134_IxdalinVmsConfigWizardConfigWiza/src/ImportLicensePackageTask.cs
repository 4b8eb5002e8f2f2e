using System;
using System.IO;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Imports a licence package file (.lif): copies it into the licence folder in the common application data,
    /// where the licence source looks for packages. Whether a package is licensed stays for the licence source to say.
    /// </summary>
    public class ImportLicensePackageTask : ExecutableTask
    {
        private const string LicenseFolder = @"Ixdalin\Vms\License";

        public string PackageFilePath { get; set; }

        protected override void RunImpl()
        {
            if (string.IsNullOrEmpty(PackageFilePath) || !File.Exists(PackageFilePath))
            {
                RaiseDone(new LicenseImportTaskResult(this, false, LicenseImportState.LicensePathMissing));
                return;
            }

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), LicenseFolder);
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception)
            {
                RaiseDone(new LicenseImportTaskResult(this, false, LicenseImportState.FolderCreationFailed));
                return;
            }

            try
            {
                File.Copy(PackageFilePath, Path.Combine(folder, Path.GetFileName(PackageFilePath)), true);
            }
            catch (Exception)
            {
                RaiseDone(new LicenseImportTaskResult(this, false, LicenseImportState.UnknownError));
                return;
            }

            RaiseDone(new LicenseImportTaskResult(this, true, LicenseImportState.Succeeded));
        }
    }
}
