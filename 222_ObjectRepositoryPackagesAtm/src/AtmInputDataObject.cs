using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Atm
{
    /// <summary>
    /// Represents an ATM input data object that encapsulates information about inputs.
    /// </summary>
    [DataClass(typeof(AtmPackage), SecurityCheck = Secured.None)]
    public class AtmInputDataObject : InputDataObject
    {
        /// <summary>
        /// Gets or sets the input number of the ATM.
        /// </summary>
        [DataMember]
        public int InputNr { get => (int)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
    }
}
