/*
 * Holds a stream profile's width and height as integer members of the NVR package. Each property
 * reads and writes the base DataObject storage, keyed by the running accessor's MethodBase.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    public class StreamProfileResolutionDataObject : DataObject
    {
        [DataMember]
        public int Height
        {
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int Width
        {
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
