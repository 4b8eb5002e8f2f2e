using System.Collections.Generic;

namespace Ixdalin.Vms.Config.Core
{
    /// <summary>
    /// Base of a configuration client extension's entry class: on load it publishes the
    /// extension's configuration pages, which the host shows one per tab.
    /// </summary>
    public abstract class EntryPoint : Ixdalin.RuntimeExtension.EntryPoint
    {
        private static readonly List<ConfigurationControl> configurationControls = new List<ConfigurationControl>();

        /// <summary>
        /// The pages published by the loaded extensions, in load order.
        /// </summary>
        public static IList<ConfigurationControl> ConfigurationControls
        {
            get { return configurationControls.AsReadOnly(); }
        }

        /// <summary>
        /// Publishes the pages of <see cref="RegisterConfigControls"/>.
        /// </summary>
        protected override bool OnLoad(object data)
        {
            configurationControls.AddRange(RegisterConfigControls());
            return true;
        }

        /// <summary>
        /// The extension's configuration pages; none by default.
        /// </summary>
        protected virtual ConfigurationControl[] RegisterConfigControls()
        {
            return new ConfigurationControl[0];
        }
    }
}
