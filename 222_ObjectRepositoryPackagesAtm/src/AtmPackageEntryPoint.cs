/*
 * Registers the data package types in this assembly when the class is first used, then hands each
 * runtime message to the base entry-point handling; loading and unloading always report success.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Atm
{
    internal class AtmPackageEntryPoint : EntryPoint
    {
        static AtmPackageEntryPoint()
        {
            TypeManager.RegisterPackages(typeof(AtmPackageEntryPoint).Assembly);
        }

        [RxEntryPointAttribute]
        static bool Entry(Message msg, object data)
        {
            // Each call builds a fresh instance, and the static constructor has already run by the
            // time Entry executes.
            return (new AtmPackageEntryPoint()).ProcessEntryPoint(msg, data);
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
