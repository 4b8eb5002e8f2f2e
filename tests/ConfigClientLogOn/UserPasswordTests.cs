using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Tests.UserAccessManagement;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.UserAuthenticationCommon;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using Xunit;

namespace Ixdalin.Tests.ConfigClientLogOn
{
    /// <summary>
    /// 130's user access page as P4 loads it (UserAccessPageTests' page): a new user gets a password through the
    /// page's password dialog and is saved; the server's check (151, as P1 wires it) then takes that password, to the
    /// change at the first log-on.
    /// </summary>
    public class UserPasswordTests
    {
        [Fact]
        public void A_new_user_given_a_password_on_the_page_logs_on_with_it_to_the_change_of_the_first_log_on()
        {
            Page("RunOnPage", new Action<ConfigurationControl, ObjectBroker, List<string>>((page, broker, messages) =>
            {
                Page("Click", page, "New User");
                SetPassword(page, "Entry-Pass-1", "Entry-Pass-2");
                Assert.Equal(new[] { "The keys do not match." }, messages);
                SetPassword(page, "Entry-Pass-1", "Entry-Pass-1");
                Page("Accept", page);
            }), new Action<ObjectBroker>(saved =>
            {
                var cache = new NullUserProfileCache(saved);
                Assert.Equal(AuthenticationResult.UserMustChangePassword, LogOn(saved, cache, "Entry-Pass-1"));
                Assert.Equal(AuthenticationResult.WrongPassword, LogOn(saved, cache, string.Empty));
            }));
        }

        /// <summary>Clicks "Password..." for the selected user and fills its dialog; a dialog left open (entries refused) is cancelled.</summary>
        private static void SetPassword(ConfigurationControl page, string password, string confirmation)
        {
            bool okClicked = false;
            EventHandler fill = (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Name == "SelectPasswordDialog");
                if (dialog == null || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm")) return;
                if (okClicked)
                {
                    ((Button)dialog.Controls.Find("cancelButton", true).Single()).PerformClick();
                    return;
                }
                okClicked = true;
                dialog.Controls.Find("passwordTextBox", true).Single().Text = password;
                dialog.Controls.Find("confirmPasswordTextBox", true).Single().Text = confirmation;
                ((Button)dialog.Controls.Find("okButton", true).Single()).PerformClick();
            };
            Application.Idle += fill;
            Page("Click", page, "Password...");
            Application.Idle -= fill;
        }

        private static AuthenticationResult LogOn(ObjectBroker broker, NullUserProfileCache cache, string password) =>
            AuthenticationHelper.PerformAuthenticate(AuthenticationMode.AsAnyGroup, new PasswordUserCredentials("New User", password), null, false, null, broker, cache,
                out _, out _, out _, out _, out _);

        /// <summary>The page fixture's helpers (UserAccessPageTests).</summary>
        private static void Page(string helper, params object[] arguments) =>
            typeof(UserAccessPageTests).GetMethod(helper, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
    }
}
