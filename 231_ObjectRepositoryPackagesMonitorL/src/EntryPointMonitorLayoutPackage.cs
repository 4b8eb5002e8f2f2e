/*
 * Hooks the monitor layout package into the runtime extension host: the marked static Entry method
 * hands each message and its data to a fresh instance's ProcessEntryPoint, and load and unload
 * both report success without doing any work.
 */
namespace ObjectRepository.Packages.MonitorLayout
{
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;
    using ObjectRepository.TypeSystem;

    internal class EntryPointMonitorLayoutPackage : EntryPoint
    {
        #region Private Methods

        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            return new EntryPointMonitorLayoutPackage().ProcessEntryPoint(msg, data);
        }

        #endregion Private Methods

        #region Protected Methods

        protected override bool OnLoad(object data)
        {
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        #endregion Protected Methods

        #region Public Constructors

        /// <summary>
        /// Runs before Entry first touches the type, so the assembly's packages are registered with
        /// TypeManager before any message is processed.
        /// </summary>
        static EntryPointMonitorLayoutPackage()
        {
            TypeManager.RegisterPackages(typeof(EntryPointMonitorLayoutPackage).Assembly);
        }

        #endregion Public Constructors
    }
}
