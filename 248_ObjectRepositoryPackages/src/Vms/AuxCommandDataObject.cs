using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Represents an AUX command used for VMS.
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    public class AuxCommandDataObject : DataObject, IAuxCommand
    {
        /// <summary>
        /// The number of the aux command.
        /// </summary>
        [DataMember]
        public int Number
        {
            // The stored value is unboxed straight to int, so a slot that was never set fails here
            // unless the base supplies a default.
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            // The accessor method itself is the storage key; each property must keep its own
            // getter and setter for values not to collide.
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The name of the command.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The id of the command.
        /// </summary>
        [DataMember]
        public int CommandId
        {
            // CommandId is kept apart from Number, so the shown code never makes either follow
            // from the other.
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The code of the command.
        /// </summary>
        [DataMember]
        public string Code
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
