/*
 * Hosts the event simulator WCF service and hands its dependencies to service instances through
 * static properties, because the WCF runtime creates the service class through its parameterless
 * constructor. StartModule first requires the server certificate in the local machine store and
 * only then starts the module. Start and Stop reach the base host only when the AppDomain marks
 * simulation mode.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using log4net;

using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Configuration;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Executor;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Server;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService
{
	/// <summary>
	/// Handles WcfServices for EventSimulator.
	/// </summary>
	public class EventSimulatorServiceHost : StartAwareServiceHostMgr<EventSimulatorServiceImpl>
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(EventSimulatorServiceHost));

		/// <summary>
		/// Static so that every EventSimulatorServiceImpl the WCF runtime creates reads the same
		/// instances. They hold whatever the most recently constructed host passed in, and must be
		/// set before the first session opens.
		/// </summary>
		internal static IEventManager EventManager { get; private set; }
		internal static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EventSimulatorServiceHost"/> class.
		/// </summary>
		public EventSimulatorServiceHost(IEventManager eventManager, ISessionChannelRegistry sessionChannelRegistry)
		{
			// Only the registry is null-checked here. The event manager is checked later, when
			// EventExecutor or a service instance receives it.
			EventManager = eventManager;
			SessionChannelRegistry = sessionChannelRegistry ??
									 throw new ArgumentNullException("sessionChannelRegistry");
		}

		#region Startable implementation

		public override void StartModule(StartContext context)
		{
			// A failed check stops the module from starting at all, whether or not simulation mode
			// is set.
			if (!VerifyCertificates())
			{
				throw new InvalidOperationException("Validation of certificates failed. Please check certificates; try reinstalling GARTEVO if necessary!");
			}

			base.StartModule(context);
		}

		private static bool VerifyCertificates()
		{
			var success = true;
			try
			{
				// this checks if the local root certificate is available in LocalMachine\Root store
				var gartevoRoot = WcfUtilities.FindCertificate(
					"GartevoRoot",
					StoreName.Root,
					StoreLocation.LocalMachine);

				// A missing root certificate is only logged and does not change success, so only
				// the server certificate lookup below can fail the check.
				if (gartevoRoot.Count == 0)
				{
					Logger.ErrorFormat("Root certificate '{0}' not found. Please reinstall GARTEVO!", "GartevoRoot");
				}
				else
				{
					Logger.InfoFormat("Root certificate found ({0}).", gartevoRoot.Count);
				}

				// this checks if the server certificate (IxdalinVms) is available in LocalMachine\My store
				var ixdalinVms = WcfUtilities.FindCertificate(
					"IxdalinVms",
					StoreName.My,
					StoreLocation.LocalMachine);

				if (ixdalinVms.Count == 0)
				{
					Logger.ErrorFormat("Server certificate '{0}' not found. Please reinstall GARTEVO!", "IxdalinVms");
					success = false;
				}
				else
				{
					Logger.InfoFormat("Server certificate found ({0}).", ixdalinVms.Count);
				}
			}
			catch (Exception ex)
			{
				Logger.ErrorFormat("Certificates cannot be verified due to following exception: {0}", ex);
				Logger.ErrorFormat("Please verify certificates and reinstall GARTEVO if necessary.");
			}
			return success;
		}

		public override void Start()
		{
			if (IsSimulationMode())
			{
				base.Start();
			}
		}

		public override void Stop()
		{
			if (IsSimulationMode())
			{
				base.Stop();
			}
		}

		private static bool IsSimulationMode()
		{
			// The "SimulationMode" entry must hold a bool in the current AppDomain before Start or
			// Stop runs. If the entry is missing, unboxing null throws instead of returning false.
			return (bool) AppDomain.CurrentDomain.GetData("SimulationMode");
		}
		#endregion
	}
}
