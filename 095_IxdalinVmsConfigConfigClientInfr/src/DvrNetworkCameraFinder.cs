/*
 * Finds DVR cameras whose configured network camera IP matches an address, and reports either the
 * cameras or their distinct recorders. The camera source is fixed at construction as a delegate,
 * reading either the broker's DvrCameraDataObject set or the device pool. That delegate runs on
 * each query, so results reflect the source's content at call time. Both Try methods skip cameras
 * that have no DvrServer, and they set their out list to null when nothing matches.
 */
using System;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class DvrNetworkCameraFinder : IDvrNetworkCameraFinder
    {
        /// <summary>
        /// Invoked anew by every lookup; nothing is cached between calls.
        /// </summary>
        private readonly Func<IEnumerable<DvrCameraDataObject>> retrieveCameraDataObjects;

        /// <summary>
        /// Constructor for the network camera finder.
        /// The ObjectBroker is used to get the DvrCamera objects to search in.
        /// </summary>
        public DvrNetworkCameraFinder(IObjectBroker broker)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            // The broker is read only when a lookup runs, not here in the constructor.
            retrieveCameraDataObjects = () => broker[typeof(DvrCameraDataObject)].Cast<DvrCameraDataObject>();
        }

        public DvrNetworkCameraFinder(INetworkDevicePool devicePool)
        {
            if (devicePool == null)
            {
                throw new ArgumentNullException("devicePool");
            }
            retrieveCameraDataObjects = () => devicePool.Devices.OfType<DvrCameraDataObject>();
        }

        /// <summary>
        /// Dereferences camera.DvrServer, so callers must filter out cameras without a recorder
        /// first.
        /// </summary>
        private static DvrNetworkCameraInfo ToDvrNetworkCameraInfo(DvrCameraDataObject camera)
        {
            return new DvrNetworkCameraInfo()
            {
                Camera = camera,
                CameraDisplayName = camera.DisplayName,
                Recorder = camera.DvrServer,
                RecorderDisplayName = camera.DvrServer.DisplayName,
                RealNetworkAddress = camera.NetworkCameraIpAddress
            };
        }

        private static DvrInfo ToDvrInfo(DvrServerDeviceDataObject dvrServerDevice)
        {
            return new DvrInfo()
            {
                DisplayName = dvrServerDevice.DisplayName,
                Recorder = dvrServerDevice
            };
        }

        /// <summary>
        /// Keeps only cameras flagged as network cameras, then compares their IP address text with
        /// the argument, ignoring case.
        /// </summary>
        private IEnumerable<DvrCameraDataObject> GetDvrNetworkCameraDataObjects(string networkCameraIpAddress)
        {
            return retrieveCameraDataObjects().Where(camera => camera.IsNetworkCamera)
                                              .Where(camera => string.Compare(camera.NetworkCameraIpAddress,
                                                                              networkCameraIpAddress, ignoreCase: true) == 0);
        }

        /// <summary>
        /// On success the list holds one entry per matching camera, so a camera address recorded by
        /// two DVRs yields two entries.
        /// </summary>
        public bool TryGetDvrNetworkCameras(string networkAddress, out List<DvrNetworkCameraInfo> dvrNetworkCameraInfos)
        {
            dvrNetworkCameraInfos = GetDvrNetworkCameraDataObjects(networkAddress)
                                    .Where(camera => camera.DvrServer != null)
                                    .Select(ToDvrNetworkCameraInfo).ToList();
            var isDvrNetworkCamera = dvrNetworkCameraInfos.Count > 0;
            if (!isDvrNetworkCamera)
            {
                dvrNetworkCameraInfos = null;
            }
            return isDvrNetworkCamera;
        }

        public bool TryGetDvrNetworkCameraRecorders(string cameraNetworkAddress, out List<DvrInfo> dvrInfos)
        {
            // Distinct merges a recorder shared by several matching cameras into one entry.
            // Example: two cameras at the same IP on one DVR give a single DvrInfo.
            dvrInfos = GetDvrNetworkCameraDataObjects(cameraNetworkAddress)
                       .Where(camera => camera.DvrServer != null)
                       .Select(camera => camera.DvrServer)
                       .Distinct()
                       .Select(ToDvrInfo)
                       .ToList();
            var hasDvrInfos = dvrInfos.Count > 0;
            if (!hasDvrInfos)
            {
                dvrInfos = null;
            }
            return hasDvrInfos;
        }
    }
}
