/*
 * Host extension entry point that registers configuration commands when it is loaded. The Options
 * and Remote Access commands are always registered. The network adapter settings command, and a
 * check run when the application starts, are added only when the ShowVideoNetworkAdapter setting
 * is true. Unloading does nothing.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.Command;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Factories;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.Options;
using Ixdalin.Vms.Config.NetworkAdapterSettings;
using Ixdalin.Vms.Config.ServiceClients;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Core.App
{
	internal class EntryPoint : RuntimeExtension.EntryPoint
	{
		private EntryPoint()
		{
		}

		[RxEntryPoint]
		public static bool Entry(RuntimeExtension.Message msg, object data)
		{
			// Forwards every host message to the single static instance.
			return EntryPoint.instance.ProcessEntryPoint(msg, data);
		}

		protected override bool OnLoad(object data)
		{
			IMediator mediator = IoCServiceProvider.ServiceProvider.GetObject<IMediator>();
			IMapProviderFactory mapProviderFactory = IoCServiceProvider.ServiceProvider.GetObject<IMapProviderFactory>("MapProviderFactory");
			IGeoInformationAccess geoInformationAccess = IoCServiceProvider.ServiceProvider.GetObject<IGeoInformationAccess>();
			// The Options command receives the already registered "OptionsAfterExecuteOk" command
			// from the command manager.
			GuiHost.CommandMgr.RegisterCommand(new OptionsCommand(GuiHost.CommandMgr["OptionsAfterExecuteOk"], mediator, mapProviderFactory, geoInformationAccess));
			GuiHost.CommandMgr.RegisterCommand(new RemoteAccessSettingsCommand());
			// The setting defaults to false, so a missing key also skips the network adapter
			// command and the startup check.
			if (!ConfigReader.GetBool("ShowVideoNetworkAdapter", false))
			{
				return true;
			}
			INetworkAdapterEditorViewModelFactory networkAdapterViewModelFactory = IoCServiceProvider.ServiceProvider.GetObject<INetworkAdapterEditorViewModelFactory>("NetworkAdapterViewModelFactory");
			GuiHost.CommandMgr.RegisterCommand(new NetworkAdapterSettingsCommand(ObjectRepository.Vms.ObjectRepositoryAccess.Latest, networkAdapterViewModelFactory, new NetworkAdapterEditorModelProvider(ObjectRepository.Vms.ObjectRepositoryAccess.Latest), new SystemSettingServiceClient(new ServiceClientFactory(GuiHost.Application.AuthenticationData))));
			RegisterMessageBoxThatAlertsWhenVideoNetworkAdapterHasToBeConfigured();
			return true;
		}

		private static void RegisterMessageBoxThatAlertsWhenVideoNetworkAdapterHasToBeConfigured()
		{
			// Each Started event creates a fresh validator and service client. The handler is an
			// async lambda, and ExecuteAsync catches non-critical exceptions itself.
			GuiHost.Application.Started += async (sender, e) =>
			{
				await new EnsureVideoNetworkAdapterSelectedValidator(ObjectRepository.Vms.ObjectRepositoryAccess.Latest, new SystemSettingServiceClient(new ServiceClientFactory(GuiHost.Application.AuthenticationData))).ExecuteAsync();
			};
		}

		protected override bool OnUnload(object data)
		{
			// Nothing was acquired in OnLoad that needs releasing.
			return true;
		}

        /// <summary>
        /// Created during type initialization; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static EntryPoint instance = new EntryPoint();

        private const string ShowVideoNetworkAdapterMenu = "ShowVideoNetworkAdapter";
	}
}
