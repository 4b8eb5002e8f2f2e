/*
 * Keyboard type whose display name is a fixed resource string that cannot be changed.
 */
using System;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Core
{
    [AuditTrailClass(DomainCategory.System, "DeviceType_Keyboard", true)]
    [DataClass(typeof(CorePackage))]
    public class GarsaFenDczDataObject : KeyboardDataObject, INamedObject
    {
        public static string Name => Res.GarsaFenDcz;

        public override string DisplayName
        {
            get { return Name; }
            // Every assignment throws NotSupportedException, so the name stays fixed.
            set { throw new NotSupportedException(); }
        }
    }
}
