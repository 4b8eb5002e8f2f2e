/*
 * Hooks this package into the runtime extension host. The static constructor passes the package
 * assembly to the type manager before any member of the class runs. The attributed Entry method
 * then builds a fresh instance and hands each message to the base class's processing.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.App
{
    internal class VcsPackageEntryPoint : EntryPoint
    {
        static VcsPackageEntryPoint()
        {
            ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackageEntryPoint).Assembly);
        }

        [RxEntryPointAttribute]
        static bool Entry(Ixdalin.RuntimeExtension.Message msg, object data)
        {
            return new VcsPackageEntryPoint().ProcessEntryPoint(msg, data);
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
