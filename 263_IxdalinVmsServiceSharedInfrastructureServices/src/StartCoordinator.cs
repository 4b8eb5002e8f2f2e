/*
 * Resolves named start-aware components from the service provider and drives them through init,
 * startup, stop and shutdown. PerformInit must run first: it looks the components up and keeps the
 * list that PerformStartup and PerformShutdown reuse. Startup raises
 * AllStartAwareModulesHaveBeenStarted only after every component has started. Shutdown raises
 * StartAwareModulesAreGoingToBeStopped first, stops all components in reverse order, and only then
 * shuts them all down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using log4net;

namespace Ixdalin.Vms.Service.Shared.Infrastructure.Services
{
    /// <summary>
    /// The start coordinator of the wiring: its constructor argument names the IStartAware objects
    /// of the wiring, separated by ';' or ',', in start order; they are looked up at PerformInit.
    /// A component failing to initialize or start aborts the step (logged, rethrown); at shutdown
    /// each component is stopped even if another one fails.
    /// </summary>
    public class StartCoordinator : IStartCoordinator, IServerReadinessEvents
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(StartCoordinator));

        private readonly string[] componentNames;
        /// <summary>
        /// Null until PerformInit runs. The Components property throws while it is null;
        /// PerformShutdown checks the field directly, so a shutdown without init only logs.
        /// </summary>
        private List<KeyValuePair<string, IStartAware>> components;

        public StartCoordinator(string startAwareComponents)
        {
            // Example: " a; b,,c " yields a, b and c; null or blank input yields no components.
            componentNames = (startAwareComponents ?? string.Empty)
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Where(name => name.Length > 0)
                .ToArray();
        }

        public event EventHandler AllStartAwareModulesHaveBeenStarted;

        public event EventHandler StartAwareModulesAreGoingToBeStopped;

        public void PerformInit()
        {
            // The list is assigned before the first InitializeModule call, so if an init throws, a
            // later PerformShutdown still stops and shuts down every component that was looked up.
            components = componentNames.Select(name => new KeyValuePair<string, IStartAware>(name, ServiceProvider.GetObject<IStartAware>(name))).ToList();
            Logger.InfoFormat("Init of {0} start aware component(s) ...", components.Count);
            foreach (var component in components)
            {
                Run(component, "InitializeModule", c => c.InitializeModule(), true);
            }
            Logger.Info("Init done.");
        }

        public void PerformStartup()
        {
            Logger.InfoFormat("Startup of {0} start aware component(s) ...", Components.Count);
            foreach (var component in Components)
            {
                Run(component, "StartModule(Startup)", c => c.StartModule(StartContext.Startup), true);
            }
            Logger.Info("Startup done.");
            AllStartAwareModulesHaveBeenStarted?.Invoke(this, EventArgs.Empty);
        }

        public void PerformShutdown()
        {
            if (components == null)
            {
                Logger.Info("Shutdown: no start aware component was initialized.");
                return;
            }
            Logger.InfoFormat("Shutdown of {0} start aware component(s) ...", Components.Count);
            StartAwareModulesAreGoingToBeStopped?.Invoke(this, EventArgs.Empty);
            // Reversed so components stop in the opposite order to their start; the same copy
            // serves both the stop pass and the shutdown pass.
            var reversed = Enumerable.Reverse(Components).ToList();
            foreach (var component in reversed)
            {
                Run(component, "StopModule(Destruct)", c => c.StopModule(StartContext.Destruct), false);
            }
            foreach (var component in reversed)
            {
                Run(component, "ShutdownModule", c => c.ShutdownModule(), false);
            }
            Logger.Info("Shutdown done.");
        }

        private IList<KeyValuePair<string, IStartAware>> Components
        {
            get
            {
                if (components == null)
                {
                    throw new InvalidOperationException("PerformInit has to run first.");
                }
                return components;
            }
        }

        /// <summary>
        /// With abortOnError the exception is logged and rethrown unchanged, ending the caller's
        /// loop; without it the failure is only logged and the loop carries on.
        /// </summary>
        private static void Run(KeyValuePair<string, IStartAware> component, string step, Action<IStartAware> action, bool abortOnError)
        {
            Logger.InfoFormat("{0} of '{1}' ...", step, component.Key);
            try
            {
                action(component.Value);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0} of '{1}' failed", step, component.Key), ex);
                if (abortOnError)
                {
                    throw;
                }
            }
        }
    }
}
