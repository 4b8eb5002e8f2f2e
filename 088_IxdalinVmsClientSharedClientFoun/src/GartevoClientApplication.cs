/*
 * Abstract GUI application base that loads object-definition contexts from the WiringDef
 * configuration after login and disposes the context provider on exit. The constructors forward to
 * GuiApplication. The shorter ones fill defaults: a StandardAppearance built from the window
 * style, the default AuthApplicationType, or a null message-area login image. Authenticated first
 * pushes the PostAuthentication definitions filtered by the subclass's
 * PostAuthenticationCondition. It then registers settings if a registrator is available and
 * finally pushes the ComponentWiring definitions. Static and instance helpers read the last used
 * server, detect silent login from the command line and collect the types allowed for
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Client.Shared.ClientFoundation
{
    public abstract class GartevoClientApplication : GuiApplication
    {
        /// <summary>
        /// Subclasses return the Condition name used to filter the PostAuthentication ObjectDef
        /// entries. An empty string selects every ObjectDef under that phase's Wiring node.
        /// </summary>
        protected abstract string PostAuthenticationCondition();

        /// <summary>
        /// Builds a StandardAppearance from the style and chains to the next constructor, which
        /// supplies the default AuthApplicationType.
        /// </summary>
        protected GartevoClientApplication(string applicationName, WindowStyle style, Icon icon, Image loginImage, Image loginImageWithMessageArea, Image applicationOverlayImage, string wpfThemeDictionarySource = null) : this(applicationName, style, icon, loginImage, loginImageWithMessageArea, applicationOverlayImage, new StandardAppearance(style), wpfThemeDictionarySource) {}

        protected GartevoClientApplication(string applicationName, WindowStyle style, Icon icon, Image loginImage, Image loginImageWithMessageArea, Image applicationOverlayImage, Appearance appearance, string wpfThemeDictionarySource = null) : base(applicationName, default(Ixdalin.Vms.Core.AuthApplicationType), style, icon, loginImage, loginImageWithMessageArea, applicationOverlayImage, appearance, wpfThemeDictionarySource) {}

        protected GartevoClientApplication(string applicationName, Ixdalin.Vms.Core.AuthApplicationType applicationType, WindowStyle style, Icon icon, Image loginImage, Image loginImageWithMessageArea, Image applicationOverlayImage, Appearance appearance, string wpfThemeDictionarySource = null, bool forceDisableExceptionHandling = false, ISupervisorProxy supervisorProxy = null) : base(applicationName, applicationType, style, icon, loginImage, loginImageWithMessageArea, applicationOverlayImage, appearance, wpfThemeDictionarySource, forceDisableExceptionHandling, supervisorProxy) {}

        /// <summary>
        /// Passes null as the login image with message area.
        /// </summary>
        protected GartevoClientApplication(string applicationName, Ixdalin.Vms.Core.AuthApplicationType applicationType, WindowStyle style, Icon icon, Image loginImage, Image applicationOverlayImage, Appearance appearance, string wpfThemeDictionarySource = null) : base(applicationName, applicationType, style, icon, loginImage, null, applicationOverlayImage, appearance, wpfThemeDictionarySource) {}

        /// <summary>
        /// Gets the file name of the application's main module.
        /// </summary>
        /// <returns>
        /// The full path of the main module of the current process.
        /// </returns>
        protected static string GetApplicationName()
        {
            return Process.GetCurrentProcess().MainModule.FileName;
        }

        protected override void Exit()
        {
            // The base shutdown runs first. Then the shared context provider is disposed, and only
            // after that does Application.Exit end the WinForms message loops.
            base.Exit();
            ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider.Dispose();
            System.Windows.Forms.Application.Exit();
        }

        protected static string GetLastUsedServer(bool isConfigClient)
        {
            // The flag selects which stored login data is read. For example, true reads the
            // config-client connection, and the connection's AdditionalData is returned.
            return !isConfigClient ? Authentication.ConnectionLoginData.OnsiteConnectionLoginData.GetConnection().AdditionalData : Authentication.ConnectionLoginData.OnsiteConfigConnectionLoginData.GetConnection().AdditionalData;
        }

        protected override void Authenticated()
        {
            base.Authenticated();
            StackedApplicationContextProvider appContextProvider = ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider;
            // The key "WiringDef" matches WiringConfigSection.Name, which SetSection requires as
            // the section root.
            WiringConfigSection section = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            // The URIs are produced lazily, so a missing definition file raises
            // FileNotFoundException only when the sequence is enumerated.
            appContextProvider.PushContext(section.ObjectDefinitions("PostAuthentication", PostAuthenticationCondition()));
            ISettingsRegistrator result;
            // The registrator is looked up by name after the post-authentication context has been
            // pushed. When none is found, registration is silently skipped.
            if (ServiceProvider.TryGetObject<ISettingsRegistrator>("AuthenticatedSettingsRegistry", out result))
            {
                result.RegisterSettings();
            }
            // Allways is empty, so every ComponentWiring ObjectDef is loaded regardless of
            // Condition nodes.
            appContextProvider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
        }

        /// <summary>
        /// The method determines whether silent authentication mode is required or not.
        /// </summary>
        protected bool IsSilentAuthenticationRequired()
        {
            // The GuiHost application is cast to the ApiHost Application type to reach the command
            // line that includes credentials.
            CmdLineArguments cmdLineArguments = new CmdLineArguments(((Ixdalin.HostApplication.ApiHost.Application)(object)HostApplication.GuiHost.GuiHost.Application).CommandlineWithCredentials.ToArray());
            // && binds tighter than ||, so the mode is silent when useWindowsSessionCredentials is
            // exactly "True" (case-sensitive) or when any user argument is present. For example,
            // useWindowsSessionCredentials=true with no user argument is not silent.
            bool isSilent = cmdLineArguments.Contains("useWindowsSessionCredentials") && cmdLineArguments["useWindowsSessionCredentials"] == "True" || cmdLineArguments.Contains("user");
            if (isSilent)
                Log.Info("Silent authentication mode detected.");
            return isSilent;
        }

        protected override IEnumerable<Type> GetAllowedTypesForSerialization()
        {
            // The types from three preference extension classes and the additional list are
            // concatenated, and duplicates are kept.
            var allowedTypes = new List<Type>();
            allowedTypes.AddRange(UserPreferencesExtensionsHelper.GetUserPreferencesAccessedTypes(typeof(UserPreferencesExtensions)));
            allowedTypes.AddRange(UserPreferencesExtensionsHelper.GetUserPreferencesAccessedTypes(typeof(GuiUserPreferencesExtensions)));
            allowedTypes.AddRange(UserPreferencesExtensionsHelper.GetUserPreferencesAccessedTypes(typeof(Ixdalin.Controls.Toolkit.HelperUserPreferencesExtensions)));
            allowedTypes.AddRange(UserPreferencesExtensionsHelper.AdditionalTypesAllowedForSerialization);
            return allowedTypes;
        }
    }
}
