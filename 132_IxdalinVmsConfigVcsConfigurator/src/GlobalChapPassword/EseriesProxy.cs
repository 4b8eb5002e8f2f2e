/*
 * Sets a CHAP password on one E-Series device by opening an ESeriesDevice session with the admin
 * password, and returns whether this worked. A blank address, a failed connection or a
 * non-critical exception each give false.
 */
using Ixdalin.StorageSDKs.ESeries;
using Ixdalin.Utilities;
using log4net;
using System;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    /// <inheritdoc cref="IEseriesProxy"/>
    public class EseriesProxy : IEseriesProxy
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EseriesProxy));

        /// <inheritdoc cref="IEseriesProxy.SetChapPassword"/>
        public bool SetChapPassword(string networkAddress, string adminPassword, string chapPassword)
        {
            if (string.IsNullOrWhiteSpace(networkAddress))
            {
                return false;
            }

            try
            {
                // The using block disposes the device session on every path, including the early
                // return of the set result.
                using (var eseriesDevice = new ESeriesDevice())
                {
                    var isConnected = eseriesDevice.connect(networkAddress, adminPassword);
                    if (isConnected)
                    {
                        return eseriesDevice.setChapPassword(adminPassword, chapPassword);
                    }
                }
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
            {
                Logger.Warn($"Failed to set chap password on {networkAddress}. Exception: {ex}");
            }

            return false;
        }
    }
}
