/*
 * Migrates stored ONVIF objects when the package moves to a new major version: each call to
 * Upgrade handles exactly one target version, takes its objects from helper.Broker, changes them
 * in place and returns true, or returns false for a null helper or a version it has no branch for.
 * Version 5 delegates to FillVsgOnvifIO, which renumbers every ONVIF relay and input per streaming
 * gateway. Install does nothing, and ReintegrateBranch always refuses.
 */
using System.Linq;

using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

using log4net;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// Onvif Data Package
    /// </summary>
    [DataPackage(MajorVersion = 7, MinorVersion = 0)]
    public class OnvifPackage : IDataPackage
    {
        /// <summary> 
        /// The migration logger 
        /// </summary> 
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OnvifPackage));

        /// <summary>
        /// Package installation method.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
        }

        /// <summary>
        /// Upgrades from a major version of the package to another
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            // Version 2 empties the AuxCommands collection of every non-null ONVIF camera.
            if (newMajorVersion == 2)
            {
                // Each branch repeats this check, so a null helper is logged and reported as false
                // before any object is touched.
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                // Indexing the broker by a type yields that type's extent, which the foreach below
                // casts element by element.
                var cameras = helper.Broker[typeof(OnvifCameraDataObject)];

                foreach (OnvifCameraDataObject camera in cameras)
                {
                    if (camera != null)
                    {
                        camera.AuxCommands.Clear();
                    }
                }
                return true;
            }
            // Every gateway is registered with the upgrader first, and the upgrade then runs once
            // for all of them with the target version.
            if (newMajorVersion == 3)
            {
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                var upgradeRelaysOnvifDataObjects = new UpgradeVsgOnvifDataObjects(helper.Broker);
                foreach (StreamingGatewayDataObject streamingGatewayDO in helper.Broker[typeof(StreamingGatewayDataObject)])
                {
                    upgradeRelaysOnvifDataObjects.Add(streamingGatewayDO);
                }
                upgradeRelaysOnvifDataObjects.UpgradeNewMajorVersion(newMajorVersion);
                return true;
            }
            // Version 4 only touches devices whose IsVideoStitcher is true, raising low values to
            // the minimums: StitchingChannels 1 becomes 2 while 3 stays 3. The augmented reality
            // minimum is 0, so only negative counts change.
            if (newMajorVersion == 4)
            {
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                var onvifDevices = helper.Broker[typeof(OnvifEncoderDataObject)];
                foreach (OnvifEncoderDataObject onvifDevice in onvifDevices)
                {
                    // Set minimum number of stitching and AR channels for Video Stitcher
                    if (onvifDevice.IsVideoStitcher)
                    {
                        if (onvifDevice.StitchingChannels < OnvifEncoderDataObject.MinStitchingChannels)
                        {
                            onvifDevice.StitchingChannels = OnvifEncoderDataObject.MinStitchingChannels;
                        }
                        if (onvifDevice.AugmentedRealityChannels < OnvifEncoderDataObject.MinAugmentedRealityChannels)
                        {
                            onvifDevice.AugmentedRealityChannels = OnvifEncoderDataObject.MinAugmentedRealityChannels;
                        }
                    }
                }
                return true;
            }
            // Version 5 assigns fresh VSG ids and tokens to the relays and inputs of ONVIF
            // encoders on every gateway.
            if (newMajorVersion == 5)
            {
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                FillVsgOnvifIO(helper.Broker[typeof(StreamingGatewayDataObject)]);
                return true;
            }
            // Version 6 sets MaxAuxCommands back to 0, the same value the camera constructor sets
            // for new cameras.
            if (newMajorVersion == 6)
            {
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                var cameras = helper.Broker[typeof(OnvifCameraDataObject)];

                foreach (OnvifCameraDataObject camera in cameras)
                {
                    if (camera != null)
                    {
                        camera.MaxAuxCommands = 0;
                    }
                }
                return true;
            }
            if (newMajorVersion == 7)
            {
                if (helper == null)
                {
                    Logger.Error("MigrationHelper is null.");
                    return false;
                }
                // Only ONVIF encoders reached through a gateway's Encoders get ProfileT; an ONVIF
                // encoder not listed under any gateway keeps its OnvifProfileUsage.
                foreach (StreamingGatewayDataObject streamingGatewayDO in helper.Broker[typeof(StreamingGatewayDataObject)])
                {
                    if (streamingGatewayDO != null)
                    {
                        var onvifDevices = streamingGatewayDO.Encoders;
                        // OfType skips null entries and other encoder types, so the loop needs no
                        // cast check.
                        foreach (OnvifEncoderDataObject onvifDevice in onvifDevices.OfType<OnvifEncoderDataObject>())
                        {
                            onvifDevice.OnvifProfileUsage = OnvifProfileUsage.ProfileT;
                        }
                    }
                }
                return true;
            }
            // Any version without a branch, such as 1 or anything above 7, makes the migration
            // report false.
            return false;
        }

        /// <summary> 
        /// Not implemented. Multi-branches migration is not needed for this package. 
        /// </summary> 
        /// <param name="helper">The package's migration helper</param> 
        /// <param name="sourceMajorVersion">The source major version of the external branch to reintegrate</param> 
        /// <param name="sourceBranch">The source branch to reintegrate</param> 
        /// <param name="resultingVersion">The resulting migrated version of the reintegrated branch</param> 
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // The out value -1 goes with the false result, meaning no branch was reintegrated.
            resultingVersion = -1;
            return false;
        }

        /// <summary>
        /// Walks every gateway, then each ONVIF encoder on it, handing out VSG relay and input ids
        /// in encounter order and rebuilding each token from the id it receives.
        /// </summary>
        private static void FillVsgOnvifIO(IExtent gateways)
        {
            // These prefixes match those in OnvifDataObjectHelper, so tokens built here equal
            // GetDefaultRelayToken and GetDefaultInputToken for the same number.
            const string relayTokenPrefix = "GARTEVO_RELAY_";
            const string inputTokenPrefix = "GARTEVO_INPUT_";
            foreach (StreamingGatewayDataObject streamingGatewayDO in gateways)
            {
                // The counters reset per gateway and are shared by all its encoders: if device A
                // has two relays they get 1 and 2, and device B's first relay gets 3. Ids are
                // unique within one gateway but repeat on other gateways.
                int lastFreeRelayId = 1;
                int lastFreeInputId = 1;
                foreach (EncoderDeviceDataObject device in streamingGatewayDO.Encoders)
                {
                    var onvifDeviceDO = device as OnvifEncoderDataObject;
                    if (onvifDeviceDO != null)
                    {
                        foreach (RelayDataObject relayDO in onvifDeviceDO.Relays)
                        {
                            var onvifRelayDO = relayDO as OnvifRelayDataObject;
                            if (onvifRelayDO != null)
                            {
                                // After 255 ids are used, the counter stays at 256, so every later
                                // relay on that gateway keeps its old id and token and is only
                                // logged.
                                if (lastFreeRelayId <= OnvifDataObjectHelper.MaxNumberOfRelayAllowed)
                                {
                                    // Unlike TryGetGatewayOnvifRelayNumbers, existing VsgRelayId
                                    // values are ignored; every ONVIF relay is renumbered from 1.
                                    onvifRelayDO.VsgRelayId = lastFreeRelayId;
                                    lastFreeRelayId++;
                                    // The token uses the assigned VSG slot, not the device's relay
                                    // number, so it stays unique on the gateway.
                                    onvifRelayDO.TokenName = relayTokenPrefix + onvifRelayDO.VsgRelayId.ToString();
                                }
                                else
                                {
                                    // The failure is logged and the loop goes on, so the upgrade
                                    // still returns true.
                                    Logger.ErrorFormat("Migration to VSG 7 has failed for relay {0} of the device {1}/{2} due to insufficient available relay lines.", onvifRelayDO.DisplayName, onvifDeviceDO.DisplayName, onvifDeviceDO.NetworkAddress);
                                }
                            }
                            else
                            {
                                // Relays of another type are skipped; the null-conditional keeps a
                                // null entry from throwing while the message is built.
                                Logger.ErrorFormat("Migration to VSG 7 has failed for relay {0} of the device {1}/{2} (unexpected object type).", relayDO?.DisplayName, onvifDeviceDO.DisplayName, onvifDeviceDO.NetworkAddress);
                            }
                        }
                        // Inputs use their own counter, so relay 1 and input 1 can exist on the
                        // same gateway.
                        foreach (InputDataObject inputDO in onvifDeviceDO.Inputs)
                        {
                            var onvifInputDO = inputDO as OnvifEncoderInputDataObject;
                            if (onvifInputDO != null)
                            {
                                // The same 255 limit applies; inputs past it keep their previous
                                // VsgInputId and TokenName.
                                if (lastFreeInputId <= OnvifDataObjectHelper.MaxNumberOfInputAllowed)
                                {
                                    onvifInputDO.VsgInputId = lastFreeInputId;
                                    lastFreeInputId++;
                                    // As with relays, the token comes from the assigned VsgInputId
                                    // rather than from InputNumber.
                                    onvifInputDO.TokenName = inputTokenPrefix + onvifInputDO.VsgInputId.ToString();
                                }
                                else
                                {
                                    Logger.ErrorFormat("Migration to VSG 7 has failed for relay {0} of the device {1}/{2} due to insufficient available input lines.", onvifInputDO.DisplayName, onvifDeviceDO.DisplayName, onvifDeviceDO.NetworkAddress);
                                }
                            }
                            else
                            {
                                // Inputs of another type, or null entries, are logged and left
                                // untouched.
                                Logger.ErrorFormat("Migration to VSG 7 has failed for relay {0} of the device {1}/{2} (unexpected object type).", inputDO?.DisplayName, onvifDeviceDO.DisplayName, onvifDeviceDO.NetworkAddress);
                            }
                        }
                    }
                }
            }
        }
    }
}
