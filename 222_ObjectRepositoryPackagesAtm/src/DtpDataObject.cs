using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Atm
{
    /// <summary>
    /// Represents a DTP data object that stores a COM port and up to 4 ATMs.
    /// </summary>
    [DataClass(typeof(AtmPackage))]
    public class DtpDataObject : DeviceDataObject
    {
        /// <summary>
        /// Gets or sets the COM port used to connect to the DTP.
        /// </summary>
        [DataMember]
        public int ComPort { get => (int)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }

        /// <summary>
        /// Each Atm slot is a child ATM with its own InputNrOnDtp, from 0 for Atm1 to 3 for Atm4.
        /// The upgrade leaves a slot null when the old ATM had neither input of its pair. One DTP
        /// holds four slots with two inputs each, which covers the eight inputs of the old single
        /// ATM.
        /// </summary>
        [Child][DataMember(Binding.Aggregate)]
        public AtmDataObject Atm1 { get => (AtmDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        [Child][DataMember(Binding.Aggregate)]
        public AtmDataObject Atm2 { get => (AtmDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        [Child][DataMember(Binding.Aggregate)]
        public AtmDataObject Atm3 { get => (AtmDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
        [Child][DataMember(Binding.Aggregate)]
        public AtmDataObject Atm4 { get => (AtmDataObject)(DataObject)base[MethodBase.GetCurrentMethod()]; set => base[MethodBase.GetCurrentMethod()] = (ValueAccessor)value; }
    }
}
