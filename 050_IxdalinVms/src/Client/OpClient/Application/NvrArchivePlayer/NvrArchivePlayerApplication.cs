/*
 * Runs the NVR archive player as a host application; a license dialog stands in for log-on. Start
 * loads the decoder library and video components, registers settings and subscribes to FormsAdded.
 * It then runs the base start, which calls OnReadyToAddForms to build the UI through
 * ApplicationUILoader, and enters the message loop. FormsAdded starts the UI state machine, and
 * Stop stops it before releasing what Start loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;

using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Client.OpClient.Common.Wpf;
using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
using Ixdalin.Vms.Client.OpClientUserPreferences;
using Ixdalin.Vms.Client.Shared.ClientFoundation;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Wpf.Styles;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using ConfigSection = Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;


namespace Ixdalin.Vms.Client.OpClient.Application.NvrArchivePlayer
{
	internal class NvrArchivePlayerApplication : GartevoClientApplication
	{
		#region Private Fields

		private readonly SettingsRegistry settingsRegistry;
		private readonly DecoderLibraryLoader decoderLibraryLoader;
		private readonly VideoComponentsLoader videoComponentsLoader;

		#endregion //Private Fields

		#region Constructors

		public NvrArchivePlayerApplication(OperatorClientApplicationInfo info, Appearance appearance, SettingsRegistry settingsRegistry)
			: base(info.ApplicationName, AuthApplicationType.OperatorClient, info.Style, info.Icon, info.LoginImage, info.LoginImageWithMessageArea, info.ApplicationOverlayImage, appearance, Constants.ThemeDictionarySource, false, null)
		{
			this.settingsRegistry = settingsRegistry;

			decoderLibraryLoader = new DecoderLibraryLoader();
			videoComponentsLoader = new VideoComponentsLoader();

			Log.Info("Application object NvrArchivePlayer constructed.");
		}

		#endregion //Constructors

		#region Protected Methods

		protected override IProgressIndicator GetProgressIndicator(int nSteps)
		{
			// The indicator is shown as soon as it is created, with the version number visible,
			// which matches DoesProcessIndicatorShowVersionNumber returning true.
			var indicator = new GuiProcessIndicator(nSteps, this, ApplicationType);
			indicator.MakeVersionNumberVisible();
			indicator.Show();
			return indicator;
		}

		public override bool DoesProcessIndicatorShowVersionNumber()
		{
			return true;
		}

		protected sealed override string PostAuthenticationCondition()
		{
			return ConfigSection.Condition.Allways;
		}

		protected override bool TryUpdateSoftwareVersion()
		{
			return false;
		}

		protected override bool Authenticate()
		{
			// Authentication succeeds exactly when the license dialog's ShowDialog returns true.
			var nvrLicenseDialogController = new LicenseDialogController();

			return nvrLicenseDialogController.ShowDialog();
		}

		/// <summary>
		/// After the log-on's wiring is pushed, makes the object of the component wiring that works only through the
		/// events it subscribes to: the panes' playback state image controller.
		/// </summary>
		protected override void Authenticated()
		{
			base.Authenticated();
			ServiceProvider.GetObject<object>("ArchivePlayerCameoStateImageController");
		}

		protected override bool Start()
		{
			decoderLibraryLoader.Load();
			videoComponentsLoader.Load();
			settingsRegistry.RegisterSettings();
			((IGuiApplication)this).FormsAdded += OnFormsAdded;
			bool result = base.Start();
			if (result)
			{
				startProgressIndicator.Stop();
				// Run blocks this thread in the message loop until it is exited, so Start returns
				// only after that.
				System.Windows.Forms.Application.Run();
			}
			return result;
		}

		private void OnFormsAdded(object sender, EventArgs e)
		{
			UIStatemachine.Instance.Start(UIState.SessionStarted);
		}

		protected override void OnReadyToAddForms()
		{
			ServiceProvider.GetObject<ApplicationUILoader>().Load();
			base.OnReadyToAddForms();
		}
		
		protected override bool Stop()
		{
			// The state machine is stopped even when base.Stop declines. In that case the decoder
			// and video components stay loaded and Stop returns false.
			UIStatemachine.Instance.Stop();
			if (!base.Stop())
			{
				return false;
			}
			// Unloading runs in the reverse of the load order used in Start.
			videoComponentsLoader.Unload();
			decoderLibraryLoader.Unload();
			return true;
		}

		protected override int GetNumberOfStepsForProgressIndicator()
		{
			return 1;
		}

		/// <summary>
		/// This override is left empty, so no plugins are loaded.
		/// </summary>
		protected override void LoadPlugins()
		{
		}

		protected override IEnumerable<Type> GetAllowedTypesForSerialization()
		{
			// Adds the types that the user-preferences extensions access to the base set allowed
			// for serialization.
			return base.GetAllowedTypesForSerialization().Concat(UserPreferencesExtensionsHelper.GetUserPreferencesAccessedTypes(typeof(OpClientUserPreferencesExtensions)));
		}
		#endregion //Protected Methods
	}
}
