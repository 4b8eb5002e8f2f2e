/*
 * Decides whether the configuration control must connect to, or disconnect from, a VRM before a
 * page is shown. The VRM is the initiator itself when it is one, otherwise its parent. It is
 * compared with the caller's last connected VRM by network address and user name; a difference
 * triggers ConnectVRM and records a clone through the ref argument. When no VRM is involved but
 * one is still recorded, the control is told to disconnect.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter
{
    class VrmConnector : IVrmConnector
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VrmConnector));
        private readonly IConfigControlProvider configControlProvider;

        public VrmConnector(IConfigControlProvider configControlProvider)
        {
            this.configControlProvider = configControlProvider;
        }

        /// <summary>
        /// Returns true when nothing is recorded yet or when the address or the user name differs;
        /// no other fields are compared. vrmDataObject must not be null.
        /// </summary>
        internal static bool VrmRequiresReconnect(BaseVrmDataObject vrmDataObject, BaseVrmDataObject lastConnectedVrm)
        {
            // return if connection information changes only.
            if (lastConnectedVrm == null)
            {
                return true;
            }
            if (vrmDataObject.NetworkAddress != lastConnectedVrm.NetworkAddress)
            {
                return true;
            }
            if (vrmDataObject.Credentials.UserName != lastConnectedVrm.Credentials.UserName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when ConnectVRM was called. For example, a camera whose parent VRM is
        /// given while lastConnectedVrm is null connects and returns true; a second call with the
        /// same VRM finds it unchanged and returns false.
        /// </summary>
        public bool ConnectToVrmIfRequired(DataObject initiatorDataObject, BaseVrmDataObject parentVrm, ref BaseVrmDataObject lastConnectedVrm)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Initiator: {0} - parentVrm: {1} - lastConnectedVrm: {2}", ToDebugString(initiatorDataObject), ToDebugString(parentVrm), ToDebugString(lastConnectedVrm));
            }

            var initiatorVrm = (initiatorDataObject as BaseVrmDataObject) ?? parentVrm;

            if (initiatorVrm != null)
            {
                if (VrmRequiresReconnect(initiatorVrm, lastConnectedVrm))
                {
                    string device = DeviceToStringConverter.ConvertDeviceToString(initiatorVrm);

                    // Stored through the ref argument before ConnectVRM is called, so the
                    // adapter's status handler can match reports against this VRM.
                    lastConnectedVrm = (BaseVrmDataObject)DataObject.Clone(initiatorVrm);

                    // Logs the plain network address normally, and the full connection string only
                    // when debug logging is on.
                    string addressOrDevice = initiatorVrm.NetworkAddress;
                    if (Logger.IsDebugEnabled)
                    {
                        addressOrDevice = device;
                    }
                    Logger.InfoFormat("Vrm-related Reconnect required because initiatorVrm and lastConnectedVrm are different. Begin IConfigControl.ConnectVRM ({0})", addressOrDevice);
                    configControlProvider.GetConfigControl().ConnectVRM(device);
                    Logger.InfoFormat("End IConfigControl.ConnectVRM ({0}). Bailing out with true.", addressOrDevice);
                    return true;
                }
                else
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Vrm-related Reconnect not required because initiatorVrm and lastConnectedVrm are the same and not null. Bailing out with false.");
                    }
                }
            }
            else if (lastConnectedVrm != null)
            {
                // No VRM is involved but one is still recorded, so the control disconnects.
                // lastConnectedVrm is left unchanged here, so the caller has to clear it.
                string device = lastConnectedVrm.NetworkAddress;
                if (Logger.IsDebugEnabled)
                {
                    device = lastConnectedVrm.CmlibConnection;
                }
                Logger.InfoFormat("Not vrm-related because initiatorVrm and parentVrm are null. But lastConnectedVrm is {0}. Begin IConfigControl.DisconnectVRM()", device);
                configControlProvider.GetConfigControl().DisonnectVRM();
                Logger.InfoFormat("End IConfigControl.DisonnectVRM(). Return false.");
            }
            else
            {
                Logger.DebugFormat("Not vrm-related because initiatorVrm and parentVrm are null. lastConnectedVrm also null. Return false.");
            }

            return false;
        }

        /// <summary>
        /// Same formatting as the adapter's helper; here it is used only for the debug log line.
        /// </summary>
        private static string ToDebugString(DataObject dataObject)
        {
            if (dataObject == null)
            {
                return "Null";
            }

            var cmlibDevice = dataObject as ICmlibDevice;
            if (cmlibDevice == null)
            {
                return string.Format("{0} ({1})", dataObject.GetType().Name, dataObject);
            }
            return string.Format("{0} ({1})", dataObject.GetType().Name, cmlibDevice.CmlibConnection);
        }
    }
}
