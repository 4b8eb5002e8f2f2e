using System;
using System.IO;

namespace Ixdalin.Vms.Config.AllegiantUIControls
{
    public partial class AllegiantAdapterMenu
    {
        /// <summary>
        /// Stores the switch configuration file as a resource in the repository and returns its id; an error
        /// is shown and Guid.Empty returned when the file can't be read.
        /// </summary>
        private Guid AddAllegiantFile(FileInfo fi)
        {
            try
            {
                var resource = new ObjectRepository.Packages.Resources.AllegiantResourceDataObject(fi.Name, GetData(fi.FullName), fi.CreationTimeUtc, null);
                broker.Add(resource);
                return resource.Id;
            }
            catch (Exception ex)
            {
                LogAndShowError(Resources.IDS_ALLEG_INIT_ERROR, Resources.IDS_ALLEG_ERRORMESSAGE, ex);
                return Guid.Empty;
            }
        }
    }
}
