/*
 * Gets a save path from a SaveFileDialog that a subclass builds and may base on the stored seed.
 * The result is empty unless the user confirms. The seed is cleared after each call, so
 * HasFileName is false again before the next save.
 */
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.SaveService
{
    public abstract class OpClientSaveFilePathProviderBase : ISaveFilePathProvider, ISaveFileNameSetter
    {
        protected string currentFileNameSeed;

        public bool HasFileName
        {
            get { return !string.IsNullOrEmpty(currentFileNameSeed); }
        }

        protected abstract SaveFileDialog CreateSaveFileDialog();

        public void SetFileName(string fileName)
        {
            currentFileNameSeed = fileName;
        }

        public string GetFileSavePath()
        {
            string filename = string.Empty;

            SaveFileDialog sfd = CreateSaveFileDialog();

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                filename = sfd.FileName;
            }

            currentFileNameSeed = null;

            return filename;
        }
    }
}
