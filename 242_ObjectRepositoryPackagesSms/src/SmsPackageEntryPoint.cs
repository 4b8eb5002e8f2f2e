/*
 * Runtime extension entry point for the SMS package. The static constructor registers this
 * assembly's packages with TypeManager once, before Entry first runs. Entry then hands each
 * message to a new instance; load and unload succeed without work.
 */
namespace ObjectRepository.Packages.Sms
{
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;
    using ObjectRepository.TypeSystem;

    internal class SmsPackageEntryPoint : EntryPoint
    {
        static SmsPackageEntryPoint()
        {
            TypeManager.RegisterPackages( typeof( SmsPackageEntryPoint ).Assembly );
        }

        [RxEntryPointAttribute]
        private static bool Entry( Message msg, object data )
        {
            return new SmsPackageEntryPoint().ProcessEntryPoint( msg, data );
        }

        protected override bool OnLoad( object data )
        {
            // nothing to do here
            return true;
        }

        protected override bool OnUnload( object data )
        {
            // nothing to do here
            return true;
        }
    }
}
