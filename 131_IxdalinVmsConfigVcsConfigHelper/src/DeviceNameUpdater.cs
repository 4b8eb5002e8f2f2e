/*
 * Keeps one device proxy per network address in a static table shared by every caller, and reuses
 * a cached proxy only while its connection state is a success state; otherwise it drops the entry
 * and connects again. The query methods read alarm inputs, video inputs and outputs, relays or
 * device info through that proxy and turn any exception into null or an empty result. The lookup
 * helpers search a device's child collections for a camera, decoder channel, relay or input by its
 * number. The SetNameToVcsDevice overloads send a child's display name and credential password on
 * to VcsDeviceAccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using Ixdalin.VideoSDK.Live;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vcs;
using DeviceInfo = Ixdalin.VideoSDK.Device.DeviceInfo;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    public class DeviceNameUpdater
    {
        /// <summary>
        /// Keys are network address strings and values are DeviceProxy objects. Every insert
        /// removes an existing key first, because Hashtable.Add throws on a duplicate key.
        /// </summary>
        private static Hashtable proxyMap = new Hashtable();

        /// <summary>
        /// Replaces any cached proxy for the address with the given one, whatever that proxy's
        /// connection state is.
        /// </summary>
        public static void UpdateProxyList(string networkAddress, DeviceProxy proxy)
        {
            if (proxyMap.Contains(networkAddress))
                proxyMap.Remove(networkAddress);
            proxyMap.Add(networkAddress, proxy);
        }

        /// <summary>
        /// Drops any cached entry, then connects. A proxy is stored and returned only when its
        /// state is success or success with a password deprecation warning. A null proxy, any other
        /// state or any exception returns null and leaves no entry, so the next GetProxy call
        /// connects again. A null address also ends in null, because Hashtable throws on a null key
        /// and the catch handles it.
        /// </summary>
        public static DeviceProxy CreateNewProxy(string networkAddress, string connectionString, string progId)
        {
            try
            {
                if (proxyMap.Contains(networkAddress))
                    proxyMap.Remove(networkAddress);

                DeviceConnector dc = new DeviceConnector();
                DeviceProxy deviceProxy = dc.Connect(connectionString, progId);
                if (deviceProxy != null)
                {
                    if (deviceProxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS || deviceProxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS_WITH_PASSWORD_DEPRECATION_WARNING)
                    {
                        proxyMap.Add(networkAddress, deviceProxy);
                        return deviceProxy;
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Uses the connection data held by the device object itself.
        /// </summary>
        public static DeviceProxy CreateNewProxy(IVcsDevice device)
        {
            return CreateNewProxy(device.NetworkAddress, device.ConnectionString, device.ProgId);
        }

        /// <summary>
        /// Returns the cached proxy only if it is a DeviceProxy in a success state. An entry that
        /// fails this check is removed before reconnecting, so a dead connection is never handed
        /// out twice.
        /// </summary>
        private static DeviceProxy GetProxy(IVcsDevice device)
        {
            DeviceProxy proxy;
            if (device != null && device.NetworkAddress != null && proxyMap.Contains(device.NetworkAddress))
            {
                proxy = proxyMap[device.NetworkAddress] as DeviceProxy;
                if (proxy != null)
                {
                    if (proxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS || proxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS_WITH_PASSWORD_DEPRECATION_WARNING)
                        return proxy;
                }
                proxyMap.Remove(device.NetworkAddress);
            }
            return CreateNewProxy(device);
        }

        /// <summary>
        /// Same cache-or-connect rule as the device overload, but takes raw strings. A null address
        /// skips the cache and goes straight to CreateNewProxy.
        /// </summary>
        private static DeviceProxy GetProxy(string networkAddress, string connectionString, string progId)
        {
            DeviceProxy proxy;
            if (networkAddress != null && proxyMap.Contains(networkAddress))
            {
                proxy = proxyMap[networkAddress] as DeviceProxy;
                if (proxy != null)
                {
                    if (proxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS || proxy.ConnectionState == ConnectResultEnum.CRE_SUCCESS_WITH_PASSWORD_DEPRECATION_WARNING)
                        return proxy;
                }
                proxyMap.Remove(networkAddress);
            }
            return CreateNewProxy(networkAddress, connectionString, progId);
        }

        /// <summary>
        /// Only encoder devices have cameras. A linear scan returns the first camera whose
        /// VideoInputNumber equals index. The result is null for a non-encoder, an empty or null
        /// camera list, or no match.
        /// </summary>
        public static VcsCameraDataObject GetVcsCameraDataObject(IVcsDevice vcsDevice, int index)
        {
            EncoderDeviceDataObject codec = vcsDevice as EncoderDeviceDataObject;
            if (codec == null || codec.Cameras == null || codec.Cameras.Count < 1)
                return null;

            foreach (VcsCameraDataObject camera in codec.Cameras)
            {
                if (camera.VideoInputNumber == index)
                    return camera;
            }

            return null;
        }

        /// <summary>
        /// Same scan as the camera lookup, over a decoder's channels, matching MonitorNumber.
        /// </summary>
        public static VcsDecoderChannelDataObject GetVcsDecoderChannelDataObject(IVcsDevice vcsDevice, int index)
        {
            DecoderDeviceDataObject decoder = vcsDevice as DecoderDeviceDataObject;
            if (decoder == null || decoder.DecoderChannels == null || decoder.DecoderChannels.Count < 1)
                return null;

            foreach (VcsDecoderChannelDataObject decChannel in decoder.DecoderChannels)
            {
                if (decChannel.MonitorNumber == index)
                    return decChannel;
            }

            return null;
        }

        /// <summary>
        /// Works on any ICodec, not only encoders, and matches RelayNumber.
        /// </summary>
        public static VcsRelayDataObject GetVcsRelayDataObject(IVcsDevice vcsDevice, int index)
        {
            ObjectRepository.Packages.Vms.ICodec codec = vcsDevice as ObjectRepository.Packages.Vms.ICodec;
            if (codec == null || codec.Relays == null || codec.Relays.Count < 1)
                return null;

            foreach (VcsRelayDataObject relay in codec.Relays)
            {
                if (relay.RelayNumber == index)
                    return relay;
            }

            return null;
        }

        /// <summary>
        /// Returns null when no connected proxy can be had. The property read is inside the try
        /// because it talks to the device, and a device error there also becomes null. The other
        /// Get methods that take a device follow this same pattern.
        /// </summary>
        public static AlarmInputs GetAlarmInputs(IVcsDevice device)
        {
            DeviceProxy proxy = GetProxy(device);
            if (proxy == null)
                return null;
            try
            {
                return proxy.AlarmInputs;
            }
            catch
            {
                return null;
            }
        }

        public static VideoInputs GetVideoInputs(IVcsDevice device)
        {
            DeviceProxy proxy = GetProxy(device);
            if (proxy == null)
                return null;
            try
            {
                return proxy.VideoInputs;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns list of Device Cameras names.
        /// </summary>
        /// <param name="networkAddress">Address of device that contains requested Cameras</param>
        /// <param name="connectionString">Connection string which should be used.</param>
        /// <param name="progId">Progamm ID.</param>
        /// <returns>If there are Cameras on Device, returns collection of Cameras names. Otherwise returns empty enumerable.</returns>
        public static IEnumerable<string> GetVideoInputsNames(string networkAddress, string connectionString, string progId)
        {
            // A failure anywhere, including inside GetProxy or the loop, discards any names
            // collected so far and returns an empty sequence. A null proxy gives an empty list
            // instead.
            try
            {
                List<string> cameraNamesList = new List<string>();
                DeviceProxy proxy = GetProxy(networkAddress, connectionString, progId);
                if (proxy != null)
                {
                    // The device's VideoInputs collection is indexed from 1, so with Count 4 the
                    // loop reads items 1, 2, 3 and 4.
                    for (int i = 1; i <= proxy.VideoInputs.Count; i++)
                        cameraNamesList.Add(proxy.VideoInputs[i].Name);
                }

                return cameraNamesList;
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        public static VideoOutputs GetVideoOutputs(IVcsDevice device)
        {
            DeviceProxy proxy = GetProxy(device);
            if (proxy == null)
                return null;
            try
            {
                return proxy.VideoOutputs;
            }
            catch
            {
                return null;
            }
        }

        public static Relays GetRelays(IVcsDevice device)
        {
            DeviceProxy proxy = GetProxy(device);
            if (proxy == null)
                return null;
            try
            {
                return proxy.Relays;
            }
            catch
            {
                return null;
            }
        }

        public static DeviceInfo GetDeviceInfo(IVcsDevice device)
        {
            DeviceProxy proxy = GetProxy(device);
            if (proxy == null)
                return null;
            try
            {
                return proxy.Info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Matches InputNumber over an ICodec's inputs and returns null in the same cases as the
        /// other lookups.
        /// </summary>
        public static VcsInputDataObject GetVcsInputDataObject(IVcsDevice vcsDevice, int index)
        {
            ObjectRepository.Packages.Vms.ICodec codec = vcsDevice as ObjectRepository.Packages.Vms.ICodec;
            if (codec == null || codec.Inputs == null || codec.Inputs.Count < 1)
                return null;

            foreach (VcsInputDataObject input in codec.Inputs)
            {
                if (input.InputNumber == index)
                    return input;
            }

            return null;
        }

        /// <summary>
        /// Each overload passes the child's address, its credential password, its DisplayName and
        /// its own number to the matching RCP setter. Send errors are logged there and are not
        /// thrown.
        /// </summary>
        public static void SetNameToVcsDevice(VcsInputDataObject input)
        {
            VcsDeviceAccess.SetInputNameStatic(input.NetworkAddress, input.Credentials.Password, input.DisplayName, input.InputNumber);
        }

        public static void SetNameToVcsDevice(VcsDecoderChannelDataObject decChannel)
        {
            VcsDeviceAccess.SetMonitorNameStatic(decChannel.NetworkAddress, decChannel.Credentials.Password, decChannel.DisplayName, decChannel.MonitorNumber);
        }

        public static void SetNameToVcsDevice(VcsRelayDataObject relay)
        {
            VcsDeviceAccess.SetRelayNameStatic(relay.NetworkAddress, relay.Credentials.Password, relay.DisplayName, relay.RelayNumber);
        }

        /// <summary>
        /// The camera name reaches the device only when PassCameraNamesToEncoder is enabled in the
        /// configuration. Otherwise the call does nothing.
        /// </summary>
        public static void SetNameToVcsDevice(VcsCameraDataObject camera)
        {
            VcsDeviceAccess.SetCameraNameStatic(camera.NetworkAddress, camera.Credentials.Password, camera.DisplayName, camera.VideoInputNumber);
        }
    }
}
