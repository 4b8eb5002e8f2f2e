/*
 * Connects the package selection page to two import tasks. The page's AddPackage and
 * LoadBundleInfo events each open a file dialog, store the chosen path on the matching task and
 * run that task on a thread-pool thread. A task's Started event shows the progress dialog in the
 * wizard pop-up. Its Done event passes the task result to the page and then hides the pop-up.
 * ManagePage does all of this wiring, and each call adds the handlers again.
 */
using Ixdalin.Vms.Client.ConfigClient.LicenseManager;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using Microsoft.Win32;
using System;
using System.IO;
using System.Threading;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection
{
	public class PackageSelectionManager : IPageManager
	{
		/// <summary>
		/// License packages use .lif files, and each filter string is appended to a localized
		/// description to form the dialog filter.
		/// </summary>
		private const string DefaultLicenseFileExtension = ".lif";
		private const string LicenseFileFilter = " (*.lif)|*.lif";
		private const string DefaultLicenseBundleInfoFileExtension = ".xml";
		private const string LicenseBundleInfoFileFilter = " (*.xml)|*.xml";
		private readonly IPopUpDialogProvider licenseWizardViewModel;
		private readonly PackageSelectionViewModel packageSelectionViewModel;
		private readonly IResetAvailable progressDialogViewModel;
		private readonly ImportLicensePackageTask importLicensePackageTask;
		private readonly ImportLicenseBundleInfoTask importLicenseBundleInfoTask;
		private readonly ILicensesDataProviderFactory licensesDataProviderFactory;

		public PackageSelectionManager(
			IPopUpDialogProvider licenseWizardViewModel,
			PackageSelectionViewModel packageSelectionViewModel,
			IResetAvailable progressDialogViewModel,
			ILicensesDataProviderFactory licensesDataProviderFactory,
			ImportLicensePackageTask importLicensePackageTask,
			ImportLicenseBundleInfoTask importLicenseBundleInfoTask)
		{
			this.licenseWizardViewModel = licenseWizardViewModel;
			this.packageSelectionViewModel = packageSelectionViewModel;
			this.progressDialogViewModel = progressDialogViewModel;
			this.importLicensePackageTask = importLicensePackageTask;
			this.importLicenseBundleInfoTask = importLicenseBundleInfoTask;
			this.licensesDataProviderFactory = licensesDataProviderFactory;
		}

		private void OnAddPackage(object sender, EventArgs eventArgs)
		{
			// The dialog opens at the root of the system drive, for example C:\ when the system
			// directory is C:\Windows\System32, and RestoreDirectory puts the process's current
			// directory back afterwards.
			var openFileDialog = new OpenFileDialog
			{
				Title = ResPackageSelection.AddPackageOpenFileDialogTitle,
				InitialDirectory = Path.GetPathRoot(Environment.SystemDirectory),
				DefaultExt = DefaultLicenseFileExtension,
				Filter = ResPackageSelection.LicenseFileFilterDescription + LicenseFileFilter,
				FilterIndex = 1,
				RestoreDirectory = true,
			};
			// Cancelling or closing the dialog returns false or null, which leaves the task
			// untouched and runs nothing.
			if (openFileDialog.ShowDialog() == true)
			{
				importLicensePackageTask.PackageFilePath = openFileDialog.FileName;
				// The import runs off the UI thread, so this handler returns at once, and the
				// task's Started and Done events drive the progress dialog.
				ThreadPool.QueueUserWorkItem(_ => importLicensePackageTask.Run());
			}
		}

		private void OnLoadBundleInfo(object sender, EventArgs eventArgs)
		{
			var openFileDialog = new OpenFileDialog
			{
				Title = ResPackageSelection.LoadBundleInfoOpenFileDialogTitle,
				InitialDirectory = Path.GetPathRoot(Environment.SystemDirectory),
				DefaultExt = DefaultLicenseBundleInfoFileExtension,
				Filter = ResPackageSelection.BundleInfoFileFilterDescription + LicenseBundleInfoFileFilter,
				FilterIndex = 1,
				RestoreDirectory = true,
			};
			if (openFileDialog.ShowDialog() == true)
			{
				// This works the same way as adding a package, but for bundle-info XML files and
				// their own task.
				importLicenseBundleInfoTask.BundleInfoFilePath = openFileDialog.FileName;
				ThreadPool.QueueUserWorkItem(_ => importLicenseBundleInfoTask.Run());
			}
		}

		private void OnTaskStarted(object sender, EventArgs e)
		{
			// The sender, which is the task that started, is passed on together with the progress
			// dialog view model.
			PopUpDialogHelper.ShowDialogWithContent(licenseWizardViewModel, progressDialogViewModel, sender);
		}

		/// <summary>
		/// Handles gui update after performing a task
		/// </summary>
		/// <param name="sender">sender of event</param>
		/// <param name="e">original event parameters</param>
		private void OnTaskDone(object sender, TaskDoneEventArgs e)
		{
			// update Page content 
			packageSelectionViewModel.SetContent(e.TaskResult);

			// The pop-up is hidden only after the page content has been updated with the result.
			licenseWizardViewModel.HideDialog();
		}

		public void ManagePage()
		{
			// The page gets its data provider factory here rather than through its constructor.
			packageSelectionViewModel.LicensesDataProviderFactory = licensesDataProviderFactory;

			packageSelectionViewModel.AddPackage += OnAddPackage;
			// Both tasks share the same Started and Done handlers, so either import shows and
			// closes the progress dialog the same way.
			importLicensePackageTask.Started += OnTaskStarted;
			importLicensePackageTask.Done += OnTaskDone;
			packageSelectionViewModel.LoadBundleInfo += OnLoadBundleInfo;
			importLicenseBundleInfoTask.Started += OnTaskStarted;
			importLicenseBundleInfoTask.Done += OnTaskDone;
		}
	}
}
