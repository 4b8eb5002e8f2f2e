/*
 * Process entry point for the archive player. Main sets DCOM security with Identify impersonation
 * and, where supported, mixed DPI hosting with a DPI-unaware thread. StartApp adds the player-only
 * configuration and exits with a notice if another instance is running. Otherwise it pushes wiring
 * contexts and starts the resolved application.
 */
using System;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Application.NvrArchivePlayer;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Win32;

namespace Ixdalin.Vms.Internal
{
	/// <summary>
	/// Handles the start of the Operator Client or shows a message if it is already running.
	/// </summary>
	internal class OperatorClientApplicationEntryPoint
	{
		private const string nvrArchivePlayerOnlyConfigurationFilePath = @"..\AppData\Client\OpClient\ApplicationWiring\NvrArchivePlayer\NvrArchivePlayerOnly.config";

		[STAThread]
		private static void Main()
		{
			DComSupport.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, DComSupport.RpcLevel.Default, DComSupport.RpcImpers.Identify, IntPtr.Zero, 0, IntPtr.Zero);
			if (OperatingSystemHelper.IsThreadDpiHostingBehaviorSupported() && OperatingSystemHelper.IsThreadDpiAwarenessContextSupported())
			{
				User.SetThreadDpiHostingBehavior(THREAD_DPI_HOSTING_BEHAVIOR.THREAD_DPI_HOSTING_BEHAVIOR_MIXED);
				User.SetThreadDpiAwarenessContext(User.DPI_AWARENESS_CONTEXT_UNAWARE);
			}

			// Passing an empty string to SetDllDirectory removes the current directory from the
			// DLL search order.
			Kernel.SetDllDirectory("");

			StartApp();
		}

		private static void StartApp()
		{
			GartevoConfigurationManager.AddConfiguration(nvrArchivePlayerOnlyConfigurationFilePath);

			if (!Application.IsSingleInstance())
			{
				GuiApplication.NotifyStartingDisabled();
				return;
			}
			var wiringConfigSection = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
			var stackedCtx = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
			stackedCtx.PushContext(wiringConfigSection.ObjectDefinitions("Bootstrap", Condition.Allways));
			// The application is resolved while only Bootstrap wiring is on the stack.
			// Authentication wiring is pushed on top before Start runs.
			IApplication application = ServiceProvider.GetObject<IGuiApplication>();
			stackedCtx.PushContext(wiringConfigSection.ObjectDefinitions("Authentication", Condition.Allways));
			application.Start();
		}
	}
}
