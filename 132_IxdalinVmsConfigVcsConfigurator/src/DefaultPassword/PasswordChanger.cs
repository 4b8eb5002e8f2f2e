/*
 * Works device by device: a queue of account levels is built from the device's flags, and SetNext
 * sends one level at a time. The next level starts only from the success event of the previous
 * request. Levels that succeeded collect in a set handed along the chain. When the chain ends,
 * Report writes those passwords back to the device's object and calls the callback.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Config.VcsConfigHelper;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>
    /// Sets the new password on each device over RCP+ (131's <see cref="PasswordSetter"/>), account by account: live,
    /// user, then service (the account the requests log on with), stopping at the first refusal. The device's own
    /// object (<see cref="IChangePasswordAwareDevice"/>) gets the passwords that were set.
    /// </summary>
    public class PasswordChanger : IPasswordChanger
    {
        public void ChangePasswords(string newPassword, IPasswordDevice[] devices, PasswordChangedCallback callback)
        {
            foreach (var device in devices)
            {
                // Service is queued last, so no further request has to log on after the logon
                // account's password has changed.
                var levels = new Queue<string>();
                if (device.ChangeLivePassword)
                {
                    levels.Enqueue("live");
                }

                if (device.ChangeUserPassword)
                {
                    levels.Enqueue("user");
                }

                if (device.ChangeServicePassword)
                {
                    levels.Enqueue("service");
                }

                // A device with no level flagged has an empty queue and is reported at once as a
                // success with nothing changed.
                SetNext(device, newPassword, levels, new HashSet<string>(), callback);
            }
        }

        private static void SetNext(IPasswordDevice device, string newPassword, Queue<string> levels, HashSet<string> changed, PasswordChangedCallback callback)
        {
            if (levels.Count == 0)
            {
                Report(device, true, newPassword, changed, callback);
                return;
            }

            string level = levels.Dequeue();
            var setter = new PasswordSetter("rcpp://" + device.UserName + ":" + device.Password + "@" + device.IpAddress);
            setter.PasswordSetSuccessfulEvent += () =>
            {
                changed.Add(level);
                SetNext(device, newPassword, levels, changed, callback);
            };
            // On failure, the levels still queued are dropped. Example: user and service flagged,
            // user succeeds, service fails; the callback gets success false, service false, user
            // true, live false.
            setter.PasswordSetFailedEvent += () => Report(device, false, newPassword, changed, callback);
            switch (level)
            {
                case "live":
                    setter.SetLiveLevelPassword(newPassword);
                    break;
                case "user":
                    setter.SetUserLevelPassword(newPassword);
                    break;
                default:
                    setter.SetServiceLevelPassword(newPassword);
                    break;
            }
        }

        private static void Report(IPasswordDevice device, bool success, string newPassword, HashSet<string> changed, PasswordChangedCallback callback)
        {
            // Only a DefaultPasswordDevice carries the wrapper; other devices get no write-back
            // but still get the callback.
            var awareDevice = (device as DefaultPasswordDevice)?.ChangePasswordAwareDevice;
            if (awareDevice != null)
            {
                if (changed.Contains("service"))
                {
                    awareDevice.Password = newPassword;
                }

                if (changed.Contains("user"))
                {
                    awareDevice.UserPassword = newPassword;
                }

                if (changed.Contains("live"))
                {
                    awareDevice.LivePassword = newPassword;
                }
            }

            callback(device, success, changed.Contains("service"), newPassword, changed.Contains("user"), newPassword, changed.Contains("live"), newPassword);
        }
    }
}
