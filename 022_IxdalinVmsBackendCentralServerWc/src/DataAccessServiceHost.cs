/*
 * Hosts the data access service implementation through the start-aware host base class. The
 * constructor copies its collaborators into static members, so they are shared process-wide and
 * each new host overwrites them. StartModule checks the machine's certificate stores before
 * handing off to the base start, and aborts startup when the server certificate is missing.
 */
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService
{
	using System;
	using System.Linq;
	using System.Security.Cryptography.X509Certificates;
	using System.ServiceModel;
	using Ixdalin.Core.Remote;
	using Access.AcsCommandProxy;
	using Ixdalin.Utilities;
	using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
	using Cache;
	using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
	using log4net;
	using Server;

	public class DataAccessServiceHost : StartAwareServiceHostMgr<DataAccessServiceImpl>
	{
		#region Fields

		private readonly ILog logger;

		internal static Core.IMvsConfigurationChecker MvsConfigurationChecker;

		#endregion

		#region Constructor

		/// <summary>
		/// Only the cache and the session channel registry are rejected when null; the other
		/// collaborators are stored as given, null included.
		/// </summary>
		internal DataAccessServiceHost(IDataAccessServiceCacheInternal dataAccessServiceCache,
			IAcsControlProxy acsControlProxy, Core.IMvsConfigurationChecker mvsConfigurationChecker, Core.IEventManager eventManager, IDeviceIndex deviceIndex, ILicensedFeatureChecker featureChecker,
			ISessionChannelRegistry sessionChannelRegistry)
		{
			logger = LogManager.GetLogger(GetType());

			// This check runs before any static is assigned, so a null cache leaves earlier values
			// untouched.
			if (dataAccessServiceCache == null)
			{
				throw new ArgumentNullException(nameof(dataAccessServiceCache));
			}

			MvsConfigurationChecker = mvsConfigurationChecker;
			DataAccessServiceCache = dataAccessServiceCache;
			AcsControlProxy = acsControlProxy;
			EventManager = eventManager;
			DeviceIndex = deviceIndex;
			LicensedFeatureChecker = featureChecker;
			// The registry check comes after the other statics are written, so a null registry
			// throws with those already replaced.
			SessionChannelRegistry = sessionChannelRegistry ?? throw new ArgumentNullException(nameof(sessionChannelRegistry));

		}

		#endregion

		#region Internal Properties

		internal static IDataAccessServiceCacheInternal DataAccessServiceCache { get; private set; }

		internal static IAcsControlProxy AcsControlProxy { get; private set; }

		internal static Core.IEventManager EventManager { get; set; }

		internal static IDeviceIndex DeviceIndex { get; set; }

		internal static ILicensedFeatureChecker LicensedFeatureChecker { get; set; }

		internal static ISessionChannelRegistry SessionChannelRegistry { get; set; }

		#endregion

		/// <summary>
		/// Only a missing server certificate makes the result false; a missing root certificate is
		/// logged but tolerated.
		/// </summary>
		private bool VerifyCertificates()
		{
			var result = true;

			try
			{
				// The search covers the local machine's trusted root store, so per-user
				// certificates are not counted.
				var rootCertificates = WcfUtilities.FindCertificate("GartevoRoot", StoreName.Root, StoreLocation.LocalMachine);
				if (rootCertificates.Count == 0)
				{
					logger.ErrorFormat("Root certificate '{0}' not found. Please reinstall GARTEVO!", "GartevoRoot");
				}
				else
				{
					logger.InfoFormat("Root certificate found ({0}).", rootCertificates.Count);
				}

				var serverCertificates = WcfUtilities.FindCertificate("IxdalinVms", StoreName.My, StoreLocation.LocalMachine);
				if (serverCertificates.Count == 0)
				{
					logger.ErrorFormat("Server certificate '{0}' not found. Please reinstall GARTEVO!", "IxdalinVms");
					result = false;
				}
				else
				{
					logger.InfoFormat("Server certificate found ({0}).", serverCertificates.Count);
				}
			}
			catch (Exception e)
			{
				logger.ErrorFormat("Certificates cannot be verified due to following exception: {0}", e);
				logger.ErrorFormat("Please verify certificates and reinstall GARTEVO if necessary.");
			}

			return result;
		}

		#region Overrides

		public override void StartModule(Service.Shared.Infrastructure.Services.StartContext context)
		{
			// A false result stops the module before the base start runs, so no service is hosted.
			if (!VerifyCertificates())
			{
				throw new InvalidOperationException("Validation of certificates failed. Please check certificates; try reinstalling GARTEVO if necessary!");
			}

			base.StartModule(context);
		}

		#endregion
	}
}
