using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;

using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifPackageEntryPoint type.
    /// </summary>
    public class OnvifPackageEntryPoint : EntryPoint
    {
        /// <summary>
        /// STATIC CONSTRUCTOR.
        /// </summary>
        static OnvifPackageEntryPoint()
        {
            // Runs once, before the first Entry call or other static use, so the package types are
            // registered before any message is handled.
            TypeManager.RegisterPackages(typeof(OnvifPackageEntryPoint).Assembly);
        }

        /// <summary>
        /// ENTRY POINT.
        /// </summary>
        /// <param name="msg">The msg.</param>
        /// <param name="data">The data.</param>
        /// <returns>bool.</returns>
        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // Each message gets a new instance; nothing is kept between calls except the static
            // registration.
            return new OnvifPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Initialize EntryPoint.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>bool.</returns>
        protected override bool OnLoad(object data)
        {
            // There is no load-time work; returning true reports success.
            return true;
        }

        /// <summary>
        /// Uninitialize EntryPoint.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>bool.</returns>
        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
