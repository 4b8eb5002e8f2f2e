using System.Reflection;

using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// Contains the information on ONVIF's Device AUX Commands assigned to an object.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class DeviceAuxCommandDataObject : DataObject
    {
        /// <summary>
        /// Parameterless constructor used when instances are created without arguments.
        /// </summary>
        public DeviceAuxCommandDataObject()
        {
        }

        /// <summary>
        /// OrderIndex decides where the code appears in
        /// OnvifCameraDataObject.GetDeviceAuxCommandsCollection.
        /// </summary>
        public DeviceAuxCommandDataObject(int index, string code)
        {
            OrderIndex = index;
            Code = code;
        }

        /// <summary>
        /// Gets or sets the index of the command in the list.
        /// </summary>
        [DataMember]
        public int OrderIndex
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the command code.
        /// </summary>
        [DataMember]
        public string Code
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
