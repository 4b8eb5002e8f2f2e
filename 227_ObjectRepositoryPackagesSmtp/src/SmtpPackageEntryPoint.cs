using System.Linq;

using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;

using ObjectRepository;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Smtp
{
    /// <summary>
    /// This class is the entry point for the <see cref="SmtpPackage"/> package.
    /// It can be entered by a call from RX.
    /// </summary>
    class SmtpPackageEntryPoint : EntryPoint
    {
        /// <summary>
        /// Registers all packages that are defined in the assembly, once.
        /// </summary>
        static SmtpPackageEntryPoint()
        {
            // Runs once for each application domain, before the first use of this class, so the
            // packages in this assembly are registered before Entry creates an instance.
            TypeManager.RegisterPackages(typeof(SmtpPackageEntryPoint).Assembly);

        }

        /// <summary>
        /// The entry point for the SMTP package.
        /// </summary>
        /// <param name="msg">The message of the request.</param>
        /// <param name="data">Message data, not used.</param>
        /// <returns>true on success, false on error.</returns>
        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            // Each call works on a new instance. The static constructor has run before this line,
            // so registration has already happened.
            return new SmtpPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        #region EntryPoint Methods

        /// <summary>
        /// Loading and unloading need no package-specific work, so both always report success.
        /// </summary>
        protected override bool OnLoad(object data)
        {
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        #endregion
    }
}
