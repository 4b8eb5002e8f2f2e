/*
 * Runtime-extension entry point. Its static constructor registers this assembly's data packages
 * with TypeManager before the first Entry call, and each Entry call makes a new instance to
 * process the message. Load and unload do nothing and report true.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Adam
{
    internal class AdamPackageEntryPoint : EntryPoint
    {
        static AdamPackageEntryPoint()
        {
            TypeManager.RegisterPackages(typeof(AdamPackageEntryPoint).Assembly);
        }

        [RxEntryPoint]
        protected static bool Entry(Message msg, object data)
        {
            return new AdamPackageEntryPoint().ProcessEntryPoint(msg, data);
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
