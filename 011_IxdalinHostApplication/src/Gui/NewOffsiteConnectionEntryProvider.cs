/*
 * Providers that let the user pick a .gartevo file through an open-file dialog and return its full
 * path, or an empty string on cancel. The base sets up one dialog per provider at construction.
 * The New variant accepts a file that does not exist yet, and the Browse variant requires an
 * existing one.
 */
using System.IO;

using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.Utilities;

using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui
{
    internal abstract class OffsiteConnectionEntryProvider : INewEntryProvider
    {
        private const string FileExtensionGartevo = "gartevo";
        private const string FilterMaskGartevo    = "*.gartevo";

        private OpenFileDialog openFileDialog;

        protected OffsiteConnectionEntryProvider(string title, bool checkFileExists, string initialDirectory)
        {
            this.openFileDialog = new OpenFileDialog();

            // A null, empty or nonexistent directory leaves InitialDirectory unset, so the dialog
            // chooses its own start folder.
            if (!string.IsNullOrEmpty(initialDirectory) &&
                Directory.Exists(initialDirectory))
            {
                this.openFileDialog.InitialDirectory = initialDirectory;
            }

            // The name box starts out holding the "*.gartevo" mask, matching the single filter
            // entry built below.
            this.openFileDialog.FileName   = OffsiteConnectionEntryProvider.FilterMaskGartevo;
            this.openFileDialog.DefaultExt = OffsiteConnectionEntryProvider.FileExtensionGartevo;
            this.openFileDialog.Title      = title;

            var builder = new FileDialogFilterBuilder();
            builder.AddFilterItem(OffsiteConnectionEntryProvider.FilterMaskGartevo, Resources.FilterDescriptionGartevoConfigurationFiles);

            this.openFileDialog.Filter          = builder.BuildFileDialogFilter();
            // With DefaultExt, a name typed without an extension gets one appended; for example,
            // "site" becomes "site.gartevo".
            this.openFileDialog.AddExtension    = true;
            // The file check varies by subclass, while the folder of the chosen path must exist in
            // both.
            this.openFileDialog.CheckFileExists = checkFileExists;
            this.openFileDialog.CheckPathExists = true;
        }

        #region INewEntryProvider Members
        string INewEntryProvider.GetNewEntry(IWin32Window owner)
        {
            if (openFileDialog.ShowDialog(owner) != DialogResult.OK)
            {
                return string.Empty;
            }
            
            // FileInfo turns the chosen name into an absolute path through FullName.
            var fileInfo = new FileInfo(openFileDialog.FileName);
            return fileInfo.FullName;
        }
        #endregion
    }

    internal class NewOffsiteConnectionEntryProvider : OffsiteConnectionEntryProvider
    {
        /// <summary>
        /// false lets the user enter the name of a file that does not exist yet.
        /// </summary>
        private const bool CheckFileExists = false;

        internal NewOffsiteConnectionEntryProvider(string initialDirectory) 
            : base(Resources.NewGartevoFileDialogTitle, CheckFileExists, initialDirectory)
        {
        }
    }

    internal class BrowseOffsiteConnectionEntryProvider : OffsiteConnectionEntryProvider
    {
        /// <summary>
        /// true makes the dialog refuse names of files that do not exist.
        /// </summary>
        private const bool CheckFileExists = true;

        internal BrowseOffsiteConnectionEntryProvider(string initialDirectory)
            : base(Resources.BrowseGartevoFileDialogTitle, CheckFileExists, initialDirectory)
        {
        }
    }
}
