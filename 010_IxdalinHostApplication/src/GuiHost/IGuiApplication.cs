using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.ApiHost;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A Host Application that has a user interface.
    /// </summary>
    public interface IGuiApplication : IApplication
    {
        /// <summary>
        /// Gets the application's icon.
        /// </summary>
        Icon Icon { get; }

        /// <summary>
        /// Gets the login dialog logo image.
        /// </summary>
        Image LoginImage { get; }

        /// <summary>
        /// Gets the login dialog logo image with activated message area on the image's right side.
        /// </summary>
        Image LoginImageWithMessageArea { get; }

        /// <summary>
        /// Gets the application's top right overlay image.
        /// </summary>
        Image ApplicationOverlayImage { get; }

        /// <summary>
        /// Gets the appearance handler.
        /// </summary>
        Api.Appearance Appearance { get; }

        /// <summary>
        /// Returns a list of all created forms.
        /// </summary>
        ReadOnlyCollection<Form> Forms();

        /// <summary>
        /// Gets the main form.
        /// </summary>
        Form MainForm { get; }

        /// <summary>
        /// Adds a new form to the application.
        /// </summary>
        /// <param name="newForm"></param>
        void AddForm(Form newForm);

        /// <summary>
        /// Occurs when the application is ready to add new forms.
        /// </summary>
        event EventHandler ReadyToAddForms;

        /// <summary>
        /// Occurs when all new forms have been added.
        /// </summary>
        event EventHandler FormsAdded;

        /// <summary>
        /// Occurs when the application finished loading the user preferences.
        /// </summary>
        event EventHandler UserPreferencesLoaded;

        /// <summary>
        /// Occurs when the application is about to save the user preferences.
        /// </summary>
        event EventHandler SavingUserPreferences;

        /// <summary>
        /// Gets the user preferences.
        /// </summary>
        UserPreferences UserPreferences { get; }

        /// <summary>
        /// Determines if the current thread is the GUI thread.
        /// </summary>
        /// <returns>True, if the calling thread is the GUI thread.</returns>
        bool IsInGuiThread();

        /// <summary>
        /// Logs off the current user and restarts the application or just restarts it.
        /// </summary>
        void LogOff();

        /// <summary>
        /// Tells the application that entries of <see cref="IApplication.AuthenticationData"/> were changed
        /// (e.g. a new password), so that it raises <c>AuthenticationDataChanged</c>.
        /// </summary>
        void OnAuthenticationDataChanged();

        /// <summary>
        /// Updates authentication data passwords.
        /// </summary>
        /// <param name="userCredentials">The user credentials.</param>
        /// <remarks>
        /// Updates password for all users identified by a user credential if these user credentials
        /// (user name and domain combinations) are already used in authentication data.
        /// </remarks>
        void UpdateAuthenticationDataPasswords(System.Collections.Generic.IEnumerable<System.Net.NetworkCredential> userCredentials);
    }
}
