/*
 * Registers the core packages with TypeManager: MonitorLayoutPackage and NvrPackage by type, then
 * a scan of this assembly, guarded by a static flag.
 */
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages
{
    /// <summary>
    ///  Register all core packages from this assembly.
    /// </summary>
    public class RegisterCorePackages
    {
        private static bool registered = false;

        /// <summary>
        /// The flag is set only after all three calls return, so if one throws, a later call
        /// repeats every registration.
        /// </summary>
        public static void Register()
        {
            if (!registered)
            {
                TypeManager.RegisterPackage(typeof (MonitorLayoutPackage));
                TypeManager.RegisterPackage(typeof(NvrPackage));
                TypeManager.RegisterPackages(typeof(RegisterCorePackages).Assembly);
                registered = true;
            }   
        }
    }
}
