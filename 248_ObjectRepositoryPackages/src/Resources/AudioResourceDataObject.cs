/*
 * Resource type for audio files matching *.wav or *.mp3 that forwards all construction to
 * ResourceDataObject; DefaultAudioResourceDataObject derives from it and reaches the internal
 * parameterless constructor.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class AudioResourceDataObject : ResourceDataObject
    {
        internal AudioResourceDataObject():base()
        {
        }

        public AudioResourceDataObject(string filename,
                byte[] data,
                DateTime fileCreationTimeUtc,
                BaseResourceDataObject parent) :
            base(filename, data, fileCreationTimeUtc, parent)
        {
        }


        public override string SupportedFileExtensions
        {
            get
            {
                return "*.wav;*.mp3";
            }
        }
    }
}
