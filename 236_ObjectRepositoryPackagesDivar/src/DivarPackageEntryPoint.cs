using System.Reflection;

using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Divar
{
    /// <summary>
    /// The EntryPoint class used to initialize the DivarPackage.
    /// </summary>
    class DivarPackageEntryPoint : EntryPoint
    {
        /// <summary>
        /// Initializes static members.
        /// </summary>
        static DivarPackageEntryPoint()
        {
            // Runs once, before the first Entry call, so the package types are registered before
            // any message is handled.
            TypeManager.RegisterPackages(typeof(DivarPackageEntryPoint).Assembly);
        }

        /// <summary>
        /// Handles the related package notifications.
        /// <param name="msg">Particular notification message.</param>
        /// <param name="data">Notification message specific data.</param>
        /// </summary>
        [RxEntryPoint]
        static bool Entry(Message msg, object data)
        {
            // A new instance per message, so no state carries over between notifications.
            return new DivarPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Called on load event.
        /// </summary>
        protected override bool OnLoad(object data)
        {
            // Nothing to set up or release. Returning true reports success.
            return true;
        }

        /// <summary>
        /// Called on unload event.
        /// </summary>
        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
