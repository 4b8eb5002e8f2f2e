using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Atm
{
    /// <summary>
    /// Represents the data object for an ATM device within the object repository system.
    /// </summary>
    [DataClass(typeof(AtmPackage))]
    public class AtmDataObject : DeviceDataObject
    {
        /// <summary>
        /// Gets or sets the COM port used to connect to the ATM.
        /// </summary>
        [DataMember]
        public int ComPort { get => (int)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }

        /// <summary>
        /// Gets or sets the timeout for the ATM connection, in hours.
        /// </summary>
        [DataMember]
        public int ConnectionTimeoutInHours { get => (int)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }

        /// <summary>
        /// Gets or sets the input number associated with the ATM on the DTP.
        /// </summary>
        [DataMember]
        public int InputNrOnDtp { get => (int)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }

        ///<summary>
        ///Moved Data to Dtp DataObject in version 2.0
        ///</summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input01 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        /// <summary>
        /// Input02 to Input08 are kept only so the upgrade to version 2 can read them. Upgrade
        /// hands them out in pairs, Input01/Input02 to the first ATM on the DTP, Input03/Input04 to
        /// the second, and so on.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input02 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        /// <summary>
        /// Input03 and Input04 are read by Upgrade as the two inputs of the second ATM, with
        /// InputNrOnDtp 1.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input03 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        /// <summary>
        /// Input05 and Input06 become the inputs of the third ATM, with InputNrOnDtp 2.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input04 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        /// <summary>
        /// For an ATM created by the upgrade, only Input01 and Input02 are filled, so Input03 to
        /// Input08 stay unset there.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input05 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input06 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input07 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        /// <summary>
        /// Input07 and Input08 become the inputs of the fourth ATM, with InputNrOnDtp 3. Renaming
        /// or removing these properties breaks that mapping for stored version 1 data.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmInputDataObject Input08 { get => (AtmInputDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
    }
}
