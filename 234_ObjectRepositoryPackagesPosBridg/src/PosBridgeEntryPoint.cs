/*
 * Registers this assembly's packages with TypeManager once, in the static constructor, before the
 * class is first used. The marked Entry method builds a new instance for each call and passes the
 * message to ProcessEntryPoint. OnLoad and OnUnload report success and do no work.
 */
using System;
using System.Reflection;
using Ixdalin.RuntimeExtension;
using ObjectRepository;
using ObjectRepository.TypeSystem;


namespace ObjectRepository.Packages.PosBridge
{
    class PosBridgeEntryPoint : EntryPoint
    {

        static PosBridgeEntryPoint()
        {
            TypeManager.RegisterPackages(typeof(PosBridgeEntryPoint).Assembly);
        }

        protected override bool OnLoad(Object data)
        {

            return true;
        }

        protected override bool OnUnload(Object data)
        {
            return true;
        }


        [Ixdalin.RuntimeExtension.Attributes.RxEntryPoint]
        static private bool Entry(Ixdalin.RuntimeExtension.Message msg, object data)
        {
            PosBridgeEntryPoint entrypoint;
            entrypoint = new PosBridgeEntryPoint();
            // A fresh instance is created per call, so no state carries over between messages
            // through instance fields.
            return entrypoint.ProcessEntryPoint(msg, data);
        }
    }
}
