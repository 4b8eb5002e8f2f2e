//------------------------------------------------------------------------------
// The strongly typed resources of the script event actor (Resources.resx beside it), in the form the resource
// generator writes.
//------------------------------------------------------------------------------

namespace Ixdalin.Vms.Server
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Server.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The system error sent when an event script does not compile.</summary>
        internal static string ScriptletCompilationError
        {
            get { return ResourceManager.GetString("ScriptletCompilationError", Culture); }
        }

        /// <summary>The system error sent when a script method can't be started; {0} is the method.</summary>
        internal static string ScriptletExecutionFailed
        {
            get { return ResourceManager.GetString("ScriptletExecutionFailed", Culture); }
        }
    }
}
