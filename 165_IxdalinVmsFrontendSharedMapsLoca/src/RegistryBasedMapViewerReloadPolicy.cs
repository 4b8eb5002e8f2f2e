using System;
using System.Security.AccessControl;
using System.Security.Permissions;

using Ixdalin.Utilities;
using log4net;
using Microsoft.Win32;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// Policy which controls how frequent the control should reload the GARTEVO ScViewer ActiveX control.
	/// </summary>
	/// <remarks>
	/// Currently, depending on the information in the registry,
	/// the control is just reloaded once in x-Maps.
	/// </remarks>
	internal class RegistryBasedMapViewerReloadPolicy : IMapViewerReloadPolicy
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(RegistryBasedMapViewerReloadPolicy));
		#region RegConfig key names
		private const int MaxOpenedMapsPerInstanceDefault = 5;
		private const string MaxOpenedMapsPerInstanceRegistryValueName = "MaxOpenedMapsPerInstance";
		#endregion

		private int openedMapsCountMapForInstance;

		#region IMapViewerReloadPolicy Members
		/// <summary>
		/// Increments the internal counter that stores how many maps were opened since the control has been reload.
		/// </summary>
		/// <returns>Whether the map should be reoladed.</returns>
		public IncrementMapCountResult IncrementMapCount()
		{
			// The counter goes up before the check, so the first map opened on a fresh control
			// counts as 1.
			openedMapsCountMapForInstance++;
			// The setting is read again on every call, so a changed value takes effect at the next
			// opened map without a restart.
			int frequencyFromRegistry = ReadFrequencyFromRegistry();
			// Logs only when the value changes. Because the stored value starts at 0, the first
			// call always logs.
			if (maxOpenedMapsPerInstance != frequencyFromRegistry)
			{
				maxOpenedMapsPerInstance = frequencyFromRegistry;
				Logger.InfoFormat("ScViewer will now be reloaded each {0} maps", maxOpenedMapsPerInstance);
			}

			Logger.DebugFormat("Instance of the ScViewer: {0}", openedMapsCountMapForInstance);

			// Example: with the default of 5, calls 1 to 5 return Ok and call 6 returns
			// NeedsReload.
			if (openedMapsCountMapForInstance > maxOpenedMapsPerInstance)
			{
				// Minus one because the map that triggered the reload is not counted as opened on
				// the old control.
				Logger.InfoFormat("ScViewer reload required after {0} opened maps!", openedMapsCountMapForInstance - 1);
				// The count restarts at 0, so the next cycle again allows the configured number of
				// maps before the following reload.
				openedMapsCountMapForInstance = 0;
				return IncrementMapCountResult.NeedsReload;
			}

			return IncrementMapCountResult.Ok;
		}

		private static int ReadFrequencyFromRegistry()
		{
			try
			{
				// Opened with ExecuteKey rights, which is read-only access to the key.
				using (var registryKey = Registry.LocalMachine.OpenSubKey(
					GartevoRegistryKey,
					RegistryRights.ExecuteKey))
				{
					// A missing key falls through to the default value.
					if (registryKey != null)
					{
						// A missing value yields the default. A value that is not an integer makes
						// the cast throw, and that exception is handled below.
						return (int)registryKey.GetValue(
							MaxOpenedMapsPerInstanceRegistryValueName,
							MaxOpenedMapsPerInstanceDefault);
					}
				}
			}
			catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
			{
				Logger.ErrorFormat("Exception while reading the registry: {0}", ex);
			}

			return MaxOpenedMapsPerInstanceDefault;
		}
		#endregion public

		#region Fields
		private const string GartevoRegistryKey = @"Software\Ixdalin Sicherheitssysteme GmbH\Ixdalin Video Management System";
		/// <summary>
		/// Static, so it is shared by every policy instance and holds the value read most recently.
		/// </summary>
		private static int maxOpenedMapsPerInstance;


		#endregion
	}
}
