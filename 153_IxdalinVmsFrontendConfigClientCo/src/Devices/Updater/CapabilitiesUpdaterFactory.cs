using System.Collections.Generic;
using System.Windows.Threading;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Provides methods to create capabilities updaters.
    /// </summary>
    public class CapabilitiesUpdaterFactory
    {
        private readonly IRefreshDevicesViewModelFactory refreshDevicesViewModelFactory;
        private readonly List<IDeviceCapabilitiesUpdater> deviceCapabilitiesUpdaters;
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="CapabilitiesUpdaterFactory"/> class.
        /// </summary>
        /// <param name="refreshDevicesViewModelFactory">The refresh devices view model factory.</param>
        /// <param name="deviceCapabilitiesUpdaters">The list device capabilities updaters.</param>
        public CapabilitiesUpdaterFactory(IRefreshDevicesViewModelFactory refreshDevicesViewModelFactory, List<IDeviceCapabilitiesUpdater> deviceCapabilitiesUpdaters)
        {
            this.refreshDevicesViewModelFactory = refreshDevicesViewModelFactory;
            this.deviceCapabilitiesUpdaters = deviceCapabilitiesUpdaters;
            // Captures the dispatcher of the thread that constructs the factory, so the factory is
            // expected to be built on the UI thread; all updaters it creates share it.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Create instance of capabilities updater.
        /// </summary>
        /// <param name="refreshStatesNotifier">The refresh states notifier.</param>
        /// <returns>Instance of <see cref="ICapabilitiesUpdater"/>.</returns>
        public ICapabilitiesUpdater CreateDeviceCapabilitiesUpdater(IRefreshStatesNotifier refreshStatesNotifier)
        {
            // Each call creates an updater that immediately subscribes to the given notifier's
            // ping events.
            return new CapabilitiesUpdater(refreshStatesNotifier, refreshDevicesViewModelFactory, deviceCapabilitiesUpdaters, dispatcher);
        }
    }
}
