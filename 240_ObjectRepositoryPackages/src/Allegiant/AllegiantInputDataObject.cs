/*
 * Describes one Allegiant matrix input with a logical and a physical number. Both are marked
 * Unique and both are held in the base indexer, keyed by the accessor method, instead of in
 * fields.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System.Reflection;

    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Vms;

    [DataClass(typeof(AllegiantPackage))]
    public class AllegiantInputDataObject : InputDataObject
    {
        [DataMember]
        [Unique]
        public int LogicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        [Unique]
        public int PhysicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }
    }
}
