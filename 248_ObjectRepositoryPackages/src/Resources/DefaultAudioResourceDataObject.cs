/*
 * Audio resource that also stores a DefaultIdentifier Guid; ResourcePackage.Install creates one
 * object per default sound and finds existing ones by this identifier, so repeated installation
 * adds no duplicates.
 */
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class DefaultAudioResourceDataObject : AudioResourceDataObject
    {
        #region Construction

        public DefaultAudioResourceDataObject(string filename,
                                   byte[] data,
                                   DateTime fileCreationTimeUtc,
                                   BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
        }


        public DefaultAudioResourceDataObject() //needed by framework 
        {
        }

        #endregion

        #region DataMembers

        /// <summary>
        /// Unique identifier of the default audio resource.
        /// </summary>
        [DataMember()]
        public Guid DefaultIdentifier
        {
            // ResourcePackage.Install filters the extent on the literal member name
            // "DefaultIdentifier", so renaming this property breaks the duplicate check there.
            get { return (Guid)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
