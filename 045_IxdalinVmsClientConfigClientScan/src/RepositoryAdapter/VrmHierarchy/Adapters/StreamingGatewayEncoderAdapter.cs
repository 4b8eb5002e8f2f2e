/*
 * Adds encoder data objects to a streaming gateway while reserving the gateway resources they use.
 * AddDevice first checks for free lines, assigns a gateway encoder number if none is set, and then
 * runs the Vcs or ONVIF routine. That routine clears old gateway channels, creates channels with
 * line number 0 and fills in real line numbers; ONVIF encoders also get relay and input numbers.
 * The encoder is added to the gateway only after all of these steps succeed, so any
 * VsgLineNumberException leaves it out of the gateway's encoder list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters
{
    /// <summary>
    /// Gateway-backed container adapter for encoders, holding a single non-null gateway for its
    /// lifetime.
    /// </summary>
    internal class StreamingGatewayEncoderAdapter : IDeviceContainerAdapter<EncoderDeviceDataObject>
    {
        private readonly StreamingGatewayDataObject gatewayDO;

        public StreamingGatewayEncoderAdapter(StreamingGatewayDataObject gatewayDO)
        {
            if (gatewayDO == null)
            {
                throw new ArgumentNullException("gatewayDO");
            }

            this.gatewayDO = gatewayDO;
        }

        public System.Collections.Generic.IEnumerable<EncoderDeviceDataObject> GetDevices()
        {
            return this.gatewayDO.Encoders;
        }

        public AddDeviceResult AddDevice(EncoderDeviceDataObject deviceDO, IAssignedDevice sourceDevice)
        {
            if (deviceDO == null)
            {
                throw new ArgumentNullException("deviceDO");
            }

            if (sourceDevice == null)
            {
                throw new ArgumentNullException("sourceDevice");
            }

            // Capacity is checked before anything is changed: an encoder with 4 cameras and 3
            // vacant lines returns NoChannelsLeft rather than throwing.
            if (deviceDO.Cameras.Count > this.gatewayDO.VacantGatewayLineNumbers)
            {
                return AddDeviceResult.NoChannelsLeft;
            }

            // An id of 0 means no gateway encoder number yet; an encoder that already has one
            // keeps it.
            if (deviceDO.VsgEncoderId == 0)
            {
                int encoderId;
                if (this.gatewayDO.TryGetGatewayEncoderNumber(out encoderId))
                {
                    deviceDO.VsgEncoderId = encoderId;
                }
                else
                {
                    // Thrown when the gateway has no free encoder number, with the gateway's line
                    // count included.
                    throw new VsgLineNumberException(this.gatewayDO.NumberOfLines, "Encoders");
                }
            }

            // Only these two encoder types are supported; any other subtype throws below before
            // the gateway is touched.
            var vcsEncoderDo = deviceDO as VcsEncoderDeviceDataObject;
            var onvifEncoderDo = deviceDO as OnvifEncoderDataObject;

            if (vcsEncoderDo != null)
            {
                AddVcsEncoderDevice(vcsEncoderDo);
            }
            else if (onvifEncoderDo != null)
            {
                AddOnvifEncoderDevice(onvifEncoderDo, sourceDevice);
            }
            else
            {
                throw new ArgumentException("EncoderDeviceDataObject must be either of type VcsEncoderDeviceDataObject or OnvifEncoderDataObject", "deviceDO");
            } 

            // Runs only after the type-specific routine returned without throwing.
            this.gatewayDO.AddEncoder(deviceDO);

            return AddDeviceResult.Ok;
        }

        /// <summary>
        /// Line numbers are requested for every camera, but they are handed out in camera order
        /// only to cameras that actually received a channel.
        /// </summary>
        private void AddVcsEncoderDevice(VcsEncoderDeviceDataObject deviceDO)
        {
            if (deviceDO != null)
            {
                // Reset cameras, as this adapter can also be used for add-move of devices
                foreach (var camera in deviceDO.Cameras.Where(cam => cam.StreamingGatewayChannel != null).ToList())
                {
                    camera.StreamingGatewayChannel = null;
                }

                // Prepare channels (with 0 line number) and assign them to their cameras
                Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.VsgDeviceFactory.CreateChannelsAndAssignCameras(
                    LiveConnectModeEnum.Audio_Video, 
                    deviceDO.Cameras,
                    Ixdalin.Cctv.DeviceApi.StreamingProtocol.RtspUdp,
                    Ixdalin.Cctv.DeviceApi.StreamingProtocolDefaults.GetMulticastDefaultForProtocol(Ixdalin.Cctv.DeviceApi.StreamingProtocol.RtspUdp),
                    0);
                
                IList<int> streamingGatewayLineNumbers;
                // Reserves one line per camera, for example 3 cameras might receive the list 5, 6,
                // 7.
                if (gatewayDO.TryGetGatewayLineNumbers(deviceDO.Cameras.Count, out streamingGatewayLineNumbers))
                {
                    // Assign line number to each channel
                    foreach (var camera in deviceDO.Cameras)
                    {
                        if (camera.StreamingGatewayChannel != null)
                        {
                            // Takes the front of the list and removes it, so with 5, 6, 7 the
                            // first camera gets 5, the second 6 and the third 7.
                            camera.StreamingGatewayChannel.GatewayLineNumber = streamingGatewayLineNumbers[0];
                            streamingGatewayLineNumbers.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    // No set of free line numbers could be reserved for the cameras.
                    throw new VsgLineNumberException(this.gatewayDO.NumberOfLines, "Cameras");
                }
            }
            else
            {
                throw new ArgumentNullException("deviceDO");
            }
        }

        private void AddOnvifEncoderDevice(OnvifEncoderDataObject onvifEncoderDO, IAssignedDevice sourceDevice)
        {
            if (onvifEncoderDO != null)
            {
                // Reset cameras, as this adapter can also be used for add-move of devices
                foreach (var camera in onvifEncoderDO.Cameras.Where(cam => cam.StreamingGatewayChannel != null).ToList())
                {
                    camera.StreamingGatewayChannel = null;
                }

                var onvifCapabilities = sourceDevice.ExtraData.Get<OnvifCapabilities>(DeviceProperty.Capabilities);
                // A gateway capability object is made for the encoder and then filled from the
                // scanned ONVIF capabilities; it drives channel creation and supplies relay and
                // input source tokens later on.
                IVsgOnvifEncoderCapabilities capabilities = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.OnvifDeviceFactory.CreateVsgOnvifEncoderCapabilities(onvifEncoderDO);
                capabilities.CopyFrom(onvifCapabilities);

                // Prepare channels (with 0 line number) and assign them to their cameras
                Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.VsgDeviceFactory.CreateChannelsAndAssignCameras(
                   LiveConnectModeEnum.Onvif,
                   onvifEncoderDO.Cameras,
                   onvifEncoderDO.StreamingProtocol,
                   onvifEncoderDO.IsMulticast,
                   0, 
                   capabilities);

                // Assign Line Numbers
                IList<int> streamingGatewayLineNumbers;
                // Same front-of-list consumption as for Vcs encoders: one reserved line per
                // camera, given in camera order to cameras that have a channel.
                if (gatewayDO.TryGetGatewayLineNumbers(onvifEncoderDO.Cameras.Count, out streamingGatewayLineNumbers))
                {
                    // Assign line number to each channel
                    foreach (var camera in onvifEncoderDO.Cameras)
                    {
                        if (camera.StreamingGatewayChannel != null)
                        {
                            camera.StreamingGatewayChannel.GatewayLineNumber = streamingGatewayLineNumbers[0];
                            streamingGatewayLineNumbers.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    throw new VsgLineNumberException(this.gatewayDO.NumberOfLines, "Cameras");
                }

                // Only relays whose gateway relay id is still 0 need a new number, so relays kept
                // from an earlier assignment are not counted again.
                int relaysToAssign = onvifEncoderDO.Relays.Cast<OnvifRelayDataObject>().Count(relay => relay.VsgRelayId == 0);
                IList<int> gatewayRelayLineNumbers;
               
                // On success the reserved relay numbers are bound together with the relay source
                // tokens from the capabilities; on failure the Relays exception is thrown.
                if (OnvifDataObjectHelper.TryGetGatewayOnvifRelayNumbers(gatewayDO, relaysToAssign, out gatewayRelayLineNumbers))
                {
                    Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.VsgDeviceFactory.AssignGatewayRelays(onvifEncoderDO, gatewayRelayLineNumbers,
                                                                                                     capabilities.RelaySourceTokens);
                }
                else
                {
                    throw new VsgLineNumberException(255, "Relays");
                }

                // Inputs are counted like relays: only those with gateway input id 0 get a new
                // number.
                int inputsToAssign = onvifEncoderDO.Inputs.Cast<OnvifEncoderInputDataObject>().Count(input => input.VsgInputId == 0);
                IList<int> gatewayInputLineNumbers;
               
                if (OnvifDataObjectHelper.TryGetGatewayOnvifInputNumbers(gatewayDO, inputsToAssign, out gatewayInputLineNumbers))
                {
                    Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.VsgDeviceFactory.AssignGatewayInputs(onvifEncoderDO, gatewayInputLineNumbers,
                                                                                                       capabilities.InputSourceTokens);
                }
                else
                {
                    throw new VsgLineNumberException(255, "Inputs");
                }
            }
            else
            {
                throw new ArgumentNullException("onvifEncoderDO");
            }
        }

        /// <summary>
        /// Removal is passed straight to the gateway with no extra checks.
        /// </summary>
        public void RemoveDevice(EncoderDeviceDataObject deviceDO)
        {
            this.gatewayDO.RemoveEncoder(deviceDO);
        }

        /// <summary>
        /// The gateway encoder's Parent is returned directly, while the pool adapters search the
        /// pools of a parent VRM instead.
        /// </summary>
        public object GetParent(EncoderDeviceDataObject deviceDO)
        {
            if (deviceDO == null)
            {
                throw new ArgumentNullException("deviceDO");
            }

            return deviceDO.Parent;
        }
    }
}
