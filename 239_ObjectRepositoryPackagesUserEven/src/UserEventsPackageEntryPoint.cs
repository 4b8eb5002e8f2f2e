/*
 * Connects the package assembly to the runtime extension host. The static constructor registers
 * the assembly's packages with the type manager before first use, and the attributed Entry method
 * forwards each message.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserEvents
{
    public class UserEventsPackageEntryPoint : EntryPoint
    {
        static UserEventsPackageEntryPoint()
        {
            TypeManager.RegisterPackages(typeof(UserEventsPackageEntryPoint).Assembly);
        }
        protected override bool OnLoad(object data)
        {
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            // A new instance handles each message, and its OnLoad and OnUnload always return true.
            return new UserEventsPackageEntryPoint().ProcessEntryPoint(msg, data);
        }
    }
}
