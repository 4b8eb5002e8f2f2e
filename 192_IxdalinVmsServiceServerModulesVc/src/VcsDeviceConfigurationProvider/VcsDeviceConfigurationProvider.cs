/*
 * Keeps an in-memory registry of facts about each encoder. It holds a coder instance per camera
 * stream, a recording partition per camera, and a storage medium type and firmware version per
 * endpoint. Other code fills it through the Register methods and reads it through the Get and
 * TryGet methods. All five dictionaries are read and written under one shared lock, so
 * registration and lookup may run on different threads. A Register call overwrites any earlier
 * value for the same key. A lookup for an unknown key returns a fixed default instead of throwing.
 * Registering a firmware version also raises FirmwareVersionChangedEvent when the endpoint is new
 * or its version differs. The recording-mode helpers at the end read only the objects passed to
 * them, not the stored state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Commons;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using static Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms.Recording;
using Version = Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion.Version;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfigurationProvider
{
    public class VcsDeviceConfigurationProvider : IVcsDeviceConfigurationProvider, IVcsDeviceConfiguration
    {
        /// <summary>
        /// Keyed by "endpoint#cameraIndex#streamNo" strings from the three-argument BuildKey, so
        /// one coder instance is held per camera stream of each device.
        /// </summary>
        private readonly Dictionary<string, int> coderInstanceList = new Dictionary<string, int>();
        /// <summary>
        /// IPEndPoint compares by address and port, so the same device reached on a different port
        /// is a separate entry.
        /// </summary>
        private readonly Dictionary<IPEndPoint, VcsStorageMediumType> ip2StorageMediumType = new Dictionary<IPEndPoint, VcsStorageMediumType>();
        private readonly Dictionary<string, RecordingProfileType> profileTypeList = new Dictionary<string, RecordingProfileType>();
        /// <summary>
        /// Keyed by the two-part "endpoint#cameraIndex" string; partitions and coder instances live
        /// in separate dictionaries, so the two key shapes never collide.
        /// </summary>
        private readonly Dictionary<string, VcsPartition> partitionList = new Dictionary<string, VcsPartition>();
        private readonly Dictionary<IPEndPoint, Version> encoderFirmwareList = new Dictionary<IPEndPoint, Version>();
        /// <summary>
        /// One lock guards all five dictionaries, so ClearAll cannot interleave with a
        /// half-finished registration or lookup.
        /// </summary>
        private readonly object mutex = new object();

        /// <summary>
        /// Empties every dictionary at once but raises no event; afterwards the next
        /// RegisterFirmwareVersion for any endpoint counts as a change again because its key is
        /// gone.
        /// </summary>
        public void ClearAll()
        {
            lock (mutex)
            {
                coderInstanceList.Clear();
                profileTypeList.Clear();
                partitionList.Clear();
                ip2StorageMediumType.Clear();
                encoderFirmwareList.Clear();
            }
        }

        public void RegisterFirmwareVersion(IPEndPoint ipAddress, Version version)
        {
            // Assumed changed until the stored version proves equal, so the first registration for
            // an endpoint always raises the event.
            var firmwareVersionChanged = true;
            lock (mutex)
            {
                if (!encoderFirmwareList.ContainsKey(ipAddress))
                {
                    encoderFirmwareList.Add(ipAddress, version);
                }
                else
                {
                    // Only an Equals match with the stored version suppresses the event; the
                    // stored value is still overwritten.
                    if (encoderFirmwareList[ipAddress].Equals(version))
                    {
                        firmwareVersionChanged = false;
                    }

                    encoderFirmwareList[ipAddress] = version;
                }
            }

            // The event is raised after the lock is released, so handlers run without blocking
            // other threads' registrations or lookups.
            if (firmwareVersionChanged)
            {
                RaiseFirmwareVersionChanged(ipAddress, version);
            }
        }

        private void RaiseFirmwareVersionChanged(IPEndPoint ipAddress, Version version)
        {
            if (FirmwareVersionChangedEvent != null)
            {
                FirmwareVersionChangedEvent(this, new FirmwareVersionChangedEventArgs(ipAddress, version));
            }
        }

        public void RegisterCoderInstance(IPEndPoint ipAddress, int cameraIndex, int streamNo, int coderInstance)
        {
            lock (mutex)
            {
                var key = BuildKey(ipAddress, cameraIndex, streamNo);
                if (!coderInstanceList.ContainsKey(key))
                {
                    coderInstanceList.Add(key, coderInstance);
                }
                else
                {
                    coderInstanceList[key] = coderInstance;
                }
            }
        }

        public void RegisterRecordingPartition(IPEndPoint ipAddress, int cameraIndex, VcsPartition partition)
        {
            lock (mutex)
            {
                var key = BuildKey(ipAddress, cameraIndex);
                if (!partitionList.ContainsKey(key))
                {
                    partitionList.Add(key, partition);
                }
                else
                {
                    partitionList[key] = partition;
                }
            }
        }

        public void RegisterStorageMediumType(IPEndPoint ipAddress, VcsStorageMediumType storageMediumType)
        {
            lock (mutex)
            {
                if (!ip2StorageMediumType.ContainsKey(ipAddress))
                {
                    ip2StorageMediumType.Add(ipAddress, storageMediumType);
                }
                else
                {
                    ip2StorageMediumType[ipAddress] = storageMediumType;
                }
            }
        }

        public virtual int GetCoderInstance(IPEndPoint ipAddress, int cameraIndex, int streamNo)
        {
            lock (mutex)
            {
                string key = BuildKey(ipAddress, cameraIndex, streamNo);
                if (coderInstanceList.ContainsKey(key))
                {
                    return coderInstanceList[key];
                }
                // An unregistered stream yields coder instance 0, which callers cannot tell apart
                // from a registered 0.
                return 0;
            }
        }


        public virtual RecordingProfileType GetProfileType(IPEndPoint ipAddress, int profileIndex)
        {
            lock (mutex)
            {
                var key = BuildKey(ipAddress, profileIndex);
                if (profileTypeList.ContainsKey(key))
                {
                    return profileTypeList[key];
                }
                // Unknown endpoint and profile pairs fall back to ff_Camera2 instead of failing.
                return RecordingProfileType.ff_Camera2;
            }
        }

        public virtual Version GetFirmwareVersion(IPEndPoint ipAddress)
        {
            lock (mutex)
            {
                if (encoderFirmwareList.ContainsKey(ipAddress))
                {
                    return encoderFirmwareList[ipAddress];
                }
                // Unregistered endpoints report Version.Unknown, so callers may ask before any
                // firmware has been registered.
                return Version.Unknown;
            }
        }

        public virtual Version GetFirmwareVersion(string ipAddress)
        {
            // Converts the text to an endpoint with IpEndPointHelper, then uses the same locked
            // lookup as the endpoint overload.
            IPEndPoint fromString = IpEndPointHelper.FromString(ipAddress);
            return GetFirmwareVersion(fromString);
        }

        public bool TryGetStorageMediumType(IPEndPoint ipAddress, out VcsStorageMediumType storageMediumType)
        {
            lock (mutex)
            {
                if (ip2StorageMediumType.ContainsKey(ipAddress))
                {
                    storageMediumType = ip2StorageMediumType[ipAddress];
                    return true;
                }
                // On a miss the out value is the enum default, so the false result is the only
                // reliable signal.
                storageMediumType = default(VcsStorageMediumType);
                return false;
            }
        }

        public VcsRecordingManagement GetRecordingManagement(IEncoder encoder)
        {
            // A dual-configured encoder gets dual management; every other encoder ends up with
            // autarkic management.
            if (IsDualConfigured(encoder))
            {
                return VcsRecordingManagement.eDualManagement;
            }

            foreach (var camera in encoder.Cameras)
            {
                if (camera.EnabledDualRecording == DualRecordingEnum.Autarkic)
                {
                    return VcsRecordingManagement.eAutarkicManagement;
                }
            }

            return VcsRecordingManagement.eAutarkicManagement;
        }

        public event EventHandler<FirmwareVersionChangedEventArgs> FirmwareVersionChangedEvent;

        public bool IsSecondaryRecordingRequired(IVcsCameraData camera)
        {
            // Secondary recording is needed in Equal mode and in Autarkic mode, the latter tested
            // through IsAnrConfigured.
            return camera.RecordingMode == DualRecordingEnum.Equal ||
                IsAnrConfigured(camera);
        }

        public bool IsAnrConfigured(IVcsCameraData camera)
        {
            return camera.RecordingMode == DualRecordingEnum.Autarkic;
        }
        public bool IsDualConfigured(IEncoder encoder)
        {
            // Only EncoderDeviceDataObject instances carry the secondary-recording-parent flag;
            // any other IEncoder implementation, or null, counts as not dual.
            var dataObject = encoder as EncoderDeviceDataObject;
            if (dataObject == null)
            {
                return false;
            }
            return dataObject.HasSecondaryRecordingParent;
        }

        private static string BuildKey(IPEndPoint ipAddress, int instanceIndex)
        {
            return string.Format("{0}#{1}", ipAddress, instanceIndex);
        }

        /// <summary>
        /// The third part separates streams of the same camera, keeping their entries distinct.
        /// </summary>
        private static string BuildKey(IPEndPoint ipAddress, int instanceIndex, int typeSpecifier)
        {
            return string.Format("{0}#{1}#{2}", ipAddress, instanceIndex, typeSpecifier);
        }
    }
}
