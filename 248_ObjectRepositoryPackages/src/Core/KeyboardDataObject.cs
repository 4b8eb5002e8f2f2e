/*
 * Abstract base for workstation keyboards. Each subclass decides how its audited DisplayName is
 * stored or fixed.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;


namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public abstract class KeyboardDataObject : DataObject
    {
        [AuditTrailMember(DomainType.System, "DisplayName")]
        public abstract string DisplayName { get; set; }
    }
}
