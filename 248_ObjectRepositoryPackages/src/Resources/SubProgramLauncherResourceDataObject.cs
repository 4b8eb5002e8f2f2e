/*
 * Resource type for launchers of executable programs, imported from exe, bat or cmd files. It
 * keeps only the data stored by ResourceDataObject: the public constructor forwards file name,
 * bytes, creation time and parent, and the private parameterless constructor is left for the
 * framework to create stored objects.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Represents a Launcher for an executable program.
    /// </summary>
    [DataClass(typeof(ResourcePackage))]
    public class SubProgramLauncherResourceDataObject : ResourceDataObject
    {
        #region Construction

        // private standard constructor needed by framework 
        private SubProgramLauncherResourceDataObject()
            : base()
        {
        }


        public SubProgramLauncherResourceDataObject(string filename,
                                                    byte[] data,
                                                    DateTime fileCreationTimeUtc,
                                                    BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
            // no own functionality
        }

        #endregion


        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                return "*.exe;*.bat;*.cmd";
            }
        }

        #endregion
    }
}
