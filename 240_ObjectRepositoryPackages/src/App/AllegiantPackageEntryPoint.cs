namespace ObjectRepository.Packages.App
{
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Hosts the package inside the runtime extension and forwards its messages to the base
    /// handler.
    /// </summary>
    internal class AllegiantPackageEntryPoint : EntryPoint
    {
        /// <summary>
        /// static ctor
        /// </summary>
        static AllegiantPackageEntryPoint()
        {
            // Registers every package type in this assembly with the type system once, before any
            // instance handles a message.
            TypeManager.RegisterPackages(typeof(AllegiantPackageEntryPoint).Assembly);
        }

        /// <summary>
        /// Entry point for RX messages.
        /// </summary>
        /// <param name="msg">Id of the message.</param>
        /// <param name="data">Data object for message.</param>
        /// <returns>Result of processing the message.</returns>
        [RxEntryPointAttribute]
        private static bool Entry(Message msg, object data)
        {
            // Each message is processed by a fresh instance, so no per-instance state survives
            // between messages.
            return new AllegiantPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Called when application started.
        /// </summary>
        /// <param name="data">Package structure.</param>
        /// <returns>Always true.</returns>
        protected override bool OnLoad(object data)
        {
            // Nothing to set up on load; returning false would report a failed load.
            return true;
        }

        /// <summary>
        /// Called when application exited.
        /// </summary>
        /// <param name="data">Empty parameter.</param>
        /// <returns>Always true.</returns>
        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
