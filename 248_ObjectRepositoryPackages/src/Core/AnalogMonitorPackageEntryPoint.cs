/*
 * Hosts the package in the runtime extension. A static instance is created on first use of the
 * class, its constructor registers this assembly's data packages with the type manager, and Entry
 * forwards every message to that instance.
 */
using Ixdalin.RuntimeExtension;
using ObjectRepository.TypeSystem;
using Ixdalin.RuntimeExtension.Attributes;

namespace ObjectRepository.Packages.Core
{
    class AnalogMonitorPackageEntryPoint : EntryPoint
    {
        public AnalogMonitorPackageEntryPoint()
            : base()
        {
            TypeSystem.TypeManager.RegisterPackages(GetType().Assembly);
        }

        [RxEntryPoint]
        static private bool Entry(Message msg, object data)
        {
            return instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
        static private AnalogMonitorPackageEntryPoint instance = new AnalogMonitorPackageEntryPoint();
    }
}
