/*
 * Registers this assembly's packages with the TypeManager once, before the type is first used.
 * Each entry call then goes to a fresh instance, whose load and unload hooks always report
 * success.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    internal class SnmpTrapPackageEntryPoint : EntryPoint
    {
        static SnmpTrapPackageEntryPoint()
        {
            TypeManager.RegisterPackages(typeof(SnmpTrapPackageEntryPoint).Assembly);
        }

        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            return new SnmpTrapPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
