/*
 * Decides whether the configuration stored in the object repository stays within the licensed
 * limits. The public LicenseFeatureCheck overloads get a broker from a database, a working version
 * or the caller, fall back to CheckTypeAll when no checker is given, and hand the broker to an
 * ICheckType strategy. The device check reads licensed quantities and flags from the
 * ILicensedFeatureChecker resolved through the IoC provider, then counts configured channels,
 * devices, sites and services while holding a lock on the broker. Camera and site counts go
 * through the replaceable static CameraAndSiteCountProvider, which works on the type-to-collection
 * map built by GetLicenseRelevantChannelsByType. Feature name strings are built at call time by
 * ConvertFeature from integer index arrays, and LogResults writes each limit next to its current
 * count.
 */
namespace Ixdalin.Vms.Core
{
    using global::log4net;
    using Ixdalin.Core.Remote;
    using Ixdalin.Utilities;
    using ObjectRepository;
    using ObjectRepository.Packages;
    using ObjectRepository.Packages.Maps;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Dibos;
    using ObjectRepository.Packages.Dvr;
    using ObjectRepository.Packages.MobileVideoService;
    using ObjectRepository.Packages.MultisiteServer;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Onvif;
    using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
    using ObjectRepository.Packages.OtherDevices.Lpr;
    using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
    using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
    using ObjectRepository.Packages.SystemSettings;
    using ObjectRepository.Packages.Trees;
    using ObjectRepository.Packages.UserManagement;
    using ObjectRepository.Packages.Vcs;
    using ObjectRepository.Packages.Video;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.Packages.VideoSDK;
    using ObjectRepository.Storage;
    using ObjectRepository.Types;
    using ObjectRepository.Vms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;
    using ObjectR = ObjectRepository.Packages.Devices;

    /// <summary>Feature status verifcation class.</summary>
    public class FeatureStatusVerifcation
    {
        /// <summary>
        /// Counting strategy used by LicenseDevicesFeatureCheck and LogResults through the public
        /// static CameraAndSiteCountProvider field, so a replacement implementation changes both
        /// paths. The channel methods receive the map from GetLicenseRelevantChannelsByType and the
        /// power viewer flag from PowerViewerInformationProvider.
        /// </summary>
        public interface ICameraAndSiteCountProvider
        {
            /// <summary>
            /// Gets the all camera channel count.
            /// </summary>
            /// <returns></returns>
            long GetCameraCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer);

            /// <summary>
            /// Gets the dual recording VRM channel count.
            /// Channels with primary and secondary recording.
            /// </summary>
            /// <returns></returns>
            long GetDualRecordingVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer);

            /// <summary>
            /// Gets the failover VRM channel count.
            /// Primary recording plus fail-over VRM.
            /// </summary>
            /// <returns></returns>
            long GetFailoverVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer);

            /// <summary>
            /// Gets the unmanaged sites count.
            /// </summary>
            /// <returns></returns>
            long GetUnmanagedSites(IObjectBroker broker);

            /// <summary>
            /// Sums stitching and augmented reality channel totals over the distinct video stitcher
            /// encoders that sit behind the ONVIF cameras in the map.
            /// </summary>
            VideoStitcherCountInfo GetVideoStitchersCountInfo(IDictionary<Type, ICollection> type2CamsOfType);

            /// <summary>
            /// Gets the person identification channels count.
            /// </summary>
            /// <param name="broker">The broker.</param>
            /// <returns>The number of person identification channels.</returns>
            long GetPersonIdentificationChannels(IObjectBroker broker);
            /// <summary>
            /// Gets the count of all configured LPR devices.
            /// </summary>
            /// <param name="broker">The broker.</param>
            /// <returns>The number of all configured LPR devices.</returns>
            long GetLicensePlateReaderDeviceCount(IObjectBroker broker);
        }

        /// <summary>
        /// Carries the two totals filled by GetVideoStitchersCountInfo; both start at zero, and the
        /// internal setters mean only this assembly fills them.
        /// </summary>
        public class VideoStitcherCountInfo
        {
            internal long TotalStitchingChannels { get; set; }

            internal long TotalAugmentedRealityChannels { get; set; }
        }

        /// <summary>
        /// Default counting: channel counts come from GetChannelCountByFilter, so each call counts
        /// a camera object once and, in power viewer mode, drops cameras that IsVrmCamera flags;
        /// site, person identification and plate reader counts come straight from broker extents.
        /// </summary>
        private sealed class DefaultCameraAndSiteCountProvider : ICameraAndSiteCountProvider
        {
            public long GetCameraCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                // Adds all VCS cameras, ONVIF cameras not behind a video stitcher, all "any"
                // cameras and every decoder channel. Example: 3 VCS, 2 ONVIF with 1 behind a
                // stitcher, 1 any camera and 2 decoder channels give 3 + 1 + 1 + 2 = 7.
                long camCount = 0;
                camCount += GetChannelCountByFilter<VcsCameraDataObject>(ChannelFilter.MatchAll, type2CamsOfType, isPowerViewer );
                camCount += GetChannelCountByFilter<OnvifCameraDataObject>(ChannelFilter.IsToBeCountedAsOnvifChannelLic, type2CamsOfType, isPowerViewer );
                camCount += GetChannelCountByFilter<AnyCameraDataObject>(ChannelFilter.MatchAll, type2CamsOfType, isPowerViewer );
                // The decoder entry is the raw broker extent, not tree nodes, so decoder channels
                // are counted without unwrapping, filtering or power viewer exclusion; a null
                // entry adds zero.
                var decCams = type2CamsOfType[typeof(VcsDecoderChannelDataObject)];
                camCount += (decCams == null) ? 0 : decCams.Count;
                // Logged under the fixed logger name "ESN_Ecil" at debug level only.
                log4net.LogManager.GetLogger("ESN_Ecil").Debug("C count=" + camCount);
                return camCount;
            }

            public long GetDualRecordingVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                // Counts cameras whose encoder reaches a primary VRM and also has a secondary
                // recording parent, over all three camera types.
                long dualVrmChanCount = 0;
                dualVrmChanCount += GetChannelCountByFilter<VcsCameraDataObject>(ChannelFilter.IsDualRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                dualVrmChanCount += GetChannelCountByFilter<OnvifCameraDataObject>(ChannelFilter.IsDualRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                dualVrmChanCount += GetChannelCountByFilter<AnyCameraDataObject>(ChannelFilter.IsDualRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                log4net.LogManager.GetLogger("ESN_Ecil").Debug("CD count=" + dualVrmChanCount);
                return dualVrmChanCount;
            }

            public long GetFailoverVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                // Primary failover is counted for all three camera types, secondary failover only
                // for VCS cameras. Each call deduplicates only within itself, so a VCS camera with
                // both primary and secondary failover adds 2.
                long failoverVrmChanCount = 0;
                failoverVrmChanCount += GetChannelCountByFilter<VcsCameraDataObject>(ChannelFilter.IsPrimaryFailoverRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                failoverVrmChanCount += GetChannelCountByFilter<OnvifCameraDataObject>(ChannelFilter.IsPrimaryFailoverRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                failoverVrmChanCount += GetChannelCountByFilter<AnyCameraDataObject>(ChannelFilter.IsPrimaryFailoverRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                failoverVrmChanCount += GetChannelCountByFilter<VcsCameraDataObject>(ChannelFilter.IsSecondaryFailoverRecordingConfiguredForCam, type2CamsOfType, isPowerViewer );
                log4net.LogManager.GetLogger("ESN_Ecil").Debug("CD count=" + failoverVrmChanCount);
                return failoverVrmChanCount;
            }

            public long GetUnmanagedSites(IObjectBroker broker)
            {
                // Only tree nodes whose LinkedObject is an UnmonitoredSiteDataObject remain after
                // the filter.
                IExtent logicalTreeNodes = broker[typeof(LogicalTreeNode)];

                logicalTreeNodes = logicalTreeNodes.Filter(FilterExpressionLinkedObject, typeof(UnmonitoredSiteDataObject));

                // Collecting the linked objects in a set counts each site once. Example: site A
                // placed under two tree nodes and site B under one give 2, not 3.
                HashSet<object> unmanagedSitesNumberHashSet = new HashSet<object>();
                foreach (var logicalTreeNode in logicalTreeNodes)
                {
                    LogicalTreeNode logTree = logicalTreeNode as LogicalTreeNode;

                    if (logTree != null)
                    {
                        unmanagedSitesNumberHashSet.Add(logTree.LinkedObject);
                    }
                }

                long count = unmanagedSitesNumberHashSet.Count;

                return count;
            }

            public VideoStitcherCountInfo GetVideoStitchersCountInfo(IDictionary<Type, ICollection> type2CamsOfType)
            {
                // Counts per encoder, not per camera: the hashtable records each stitcher encoder
                // after its first camera, so an encoder with StitchingChannels 3 and two cameras
                // adds 3, not 6.
                var onvifVideoStitcherCountInfo = new VideoStitcherCountInfo();
                // The map indexer throws KeyNotFoundException when the ONVIF key is absent; maps
                // from GetLicenseRelevantChannelsByType always contain it. The count is only a
                // capacity hint for the hashtable.
                var onvifCameras = type2CamsOfType[typeof(OnvifCameraDataObject)];
                var onvifEncodersHT = new Hashtable(onvifCameras.Count);
                foreach (var obj in onvifCameras)
                {
                    LogicalTreeNode logTree = obj as LogicalTreeNode;

                    if (logTree != null)
                    {
                        var onvifCamera = logTree.LinkedObject as OnvifCameraDataObject;
                        if (onvifCamera != null)
                        {
                            // The encoder is the camera's direct parent; cameras without an ONVIF
                            // encoder parent, or whose encoder is not a stitcher, add nothing.
                            var encoder = onvifCamera.Parent as OnvifEncoderDataObject;
                            if (encoder != null && encoder.IsVideoStitcher && !onvifEncodersHT.Contains(encoder))
                            {
                                onvifVideoStitcherCountInfo.TotalStitchingChannels += encoder.StitchingChannels;
                                onvifVideoStitcherCountInfo.TotalAugmentedRealityChannels += encoder.AugmentedRealityChannels;
                                onvifEncodersHT[encoder] = encoder;
                            }
                        }
                    }
                }

                return onvifVideoStitcherCountInfo;
            }

            /// <summary>
            /// Every TrsVideoStreamDataObject in the repository counts as one person identification
            /// channel.
            /// </summary>
            public long GetPersonIdentificationChannels(IObjectBroker broker)
            {
                IExtent trsVideoObjects = broker[typeof(TrsVideoStreamDataObject)];
                return trsVideoObjects.Count;
            }

            /// <summary>
            /// Counts every TattileCameraDataObject in the repository, with no filtering.
            /// </summary>
            public long GetLicensePlateReaderDeviceCount(IObjectBroker broker)
            {
                IExtent tattileDevices = broker[typeof(TattileCameraDataObject)];
                return tattileDevices.Count;
            }
        }

        /// <summary>
        /// Predicates handed to GetChannelCountByFilter; each receives a camera already unwrapped
        /// from its tree node and cast to the requested camera type.
        /// </summary>
        private static class ChannelFilter
        {
            internal static bool MatchAll(VideoSDKCameraDataObject camera)
            {
                return true;
            }

            /// <summary>
            /// Walks upward while the parent is a composite device; the currEnc != currEnc.Parent
            /// test stops a device that is its own parent from looping forever. Returns the parent
            /// of the topmost composite reached if that parent is a VrmDataObject, else null.
            /// </summary>
            private static VrmDataObject TryGetPrimaryVrm(EncoderDeviceDataObject encoder)
            {
                ObjectR.CompositeDeviceDataObject currEnc = encoder;
                while (currEnc.Parent is ObjectR.CompositeDeviceDataObject && currEnc != currEnc.Parent)
                {
                    currEnc = (ObjectR.CompositeDeviceDataObject)currEnc.Parent;
                }

                return currEnc.Parent as VrmDataObject;
            }

            /// <summary>
            /// A camera without an encoder parent device, or whose encoder has no parent, never
            /// counts. Both a primary VRM above the encoder and a secondary recording parent are
            /// required.
            /// </summary>
            internal static bool IsDualRecordingConfiguredForCam(VideoSDKCameraDataObject camera)
            {
                EncoderDeviceDataObject encoder = camera.ParentDevice as EncoderDeviceDataObject;
                if (encoder == null || encoder.Parent == null)
                {
                    return false;
                }
                VrmDataObject primaryVrm = TryGetPrimaryVrm(encoder);
                bool isRecordingToVrmPrimary = (primaryVrm != null);
                bool isRecordingToVrmSecondary = encoder.HasSecondaryRecordingParent;
                return isRecordingToVrmPrimary && isRecordingToVrmSecondary;
            }

            /// <summary>
            /// Counts only when a primary VRM is found above the encoder and that VRM reports a
            /// failover VRM.
            /// </summary>
            internal static bool IsPrimaryFailoverRecordingConfiguredForCam(VideoSDKCameraDataObject camera)
            {
                EncoderDeviceDataObject encoder = camera.ParentDevice as EncoderDeviceDataObject;
                if (encoder == null || encoder.Parent == null)
                {
                    return false;
                }
                VrmDataObject primaryVrm = TryGetPrimaryVrm(encoder);
                bool isRecordingToVrmWithFailoverVrm = (primaryVrm != null) && (primaryVrm.GetFailoverVrm() != null);
                return isRecordingToVrmWithFailoverVrm;
            }

            /// <summary>
            /// Uses the VCS encoder's SecondaryParent directly, without walking the tree; the
            /// camera counts when that secondary VRM reports a failover VRM.
            /// </summary>
            internal static bool IsSecondaryFailoverRecordingConfiguredForCam(VcsCameraDataObject vcsCamera)
            {
                VcsEncoderDeviceDataObject encoder = vcsCamera.ParentDevice as VcsEncoderDeviceDataObject;
                if (encoder == null)
                {
                    return false;
                }
                SecondaryVrmDataObject primaryVrm = encoder.SecondaryParent;
                bool isRecordingToVrmWithFailoverVrm = (primaryVrm != null) && (primaryVrm.GetFailoverVrm() != null);
                return isRecordingToVrmWithFailoverVrm;
            }

            /// <summary>
            /// Cameras with no ONVIF encoder parent count, as do cameras under an encoder that is
            /// not a video stitcher; stitcher channels are totalled per encoder by
            /// GetVideoStitchersCountInfo instead.
            /// </summary>
            internal static bool IsToBeCountedAsOnvifChannelLic(OnvifCameraDataObject onvifCamera)
            {
                OnvifEncoderDataObject encoder = onvifCamera.Parent as OnvifEncoderDataObject;
                bool result = encoder == null || !encoder.IsVideoStitcher;
                return result;
            }
        }

        /// <summary>
        /// Strategy passed to LicenseFeatureCheck; each implementation returns true when the
        /// configuration fits the license.
        /// </summary>
        public interface ICheckType
        {
            bool Check(IObjectBroker broker);
        }

        /// <summary>
        /// Runs the device check first and the multisite check only if the device check passed,
        /// since &amp;&amp; short-circuits.
        /// </summary>
        public static readonly ICheckType CheckTypeAll = new CheckAll();

        /// <summary>
        /// Checks only the enterprise server count and the software version range.
        /// </summary>
        public static readonly ICheckType CheckTypeMultisiteOnly = new CheckMultiSiteOnly();

        /// <summary>
        /// Checks all device, channel, feature flag, version and power viewer conditions but not
        /// the server count.
        /// </summary>
        public static readonly ICheckType CheckTypeDevicesOnly = new CheckDevicesOnly();

        /// <summary>
        /// Checks only the software version range and needs no repository data; the broker is
        /// ignored.
        /// </summary>
        public static readonly ICheckType CheckTypeSwVersionOnly = new CheckSwVersionOnly();

        private static readonly ILog logger = LogManager.GetLogger(typeof(FeatureStatusVerifcation));

        /// <summary>
        /// Read only for the log line in LicensePowerviewerModeCheck; it does not affect any
        /// result.
        /// </summary>
        private static readonly IInstallationTypeInfoProvider InstallationTypeInfoProvider = new RegistryBasedInstallationTypeInfoProvider();

        /// <summary>
        /// Property name passed to IExtent.Filter so tree nodes are selected by the type of their
        /// linked object.
        /// </summary>
        private const string FilterExpressionLinkedObject = "LinkedObject";
        private const string ErrMsg1 = "WRONG ARRAY DIMENSION! ACTION CANCELED.";
        private const string ErrMsg2 = "Binary check mismatch. Value not up-to-date. Program reset.";
        private const string ErrMsg3 = "Unexpected workflow quantifier! Keep checking job HealthState. Final Job count value is zero!";
        private const string ErrMsg4 = "Could not convert version info!";

        /// <summary>
        /// Unlike the ICheckType fields, this one takes the license checker directly and needs no
        /// broker.
        /// </summary>
        public static readonly IFeatureLicensedType CheckTypeOfflineOpClientOnly = new CheckOfflineOpClientOnly();

        /// <summary>
        /// Each Key array lists indices into the fixed text built inside ConvertFeature; changing a
        /// value changes the feature name sent to the license checker, and any index past the end
        /// of that text makes ConvertFeature throw IndexOutOfRangeException.
        /// </summary>
        internal static readonly int[] Key1 = new int[] { 30, 63, 52, 48, 43, 79, 54 };
        internal static readonly int[] Key2 = new int[] { 12, 62, 7, 54 };
        internal static readonly int[] Key7 = new int[] { 17, 69, 113, 57, 109, 89, 43, 95, 62, 48, 85 };
        internal static readonly int[] Key8 = new int[] { 130, 66, 44, 146, 69, 120, 85, 78, 94 };
        internal static readonly int[] Key12 = new int[] { 17, 125, 80, 103, 94 };
        internal static readonly int[] Key14 = new int[] { 12, 119, 150, 151, 62, 8, 14, 33, 156, 52, 103, 85, 178, 54 };
        internal static readonly int[] Key15 = new int[] { 161, 178, 125, 151, 62, 8, 14, 33, 156, 52, 103, 85, 178, 54 };
        internal static readonly int[] Key13 = new int[] { 14, 115, 146, 17, 131, 127, 177, 53, 104, 66, 184 };
        internal static readonly int[] Key16 = new int[] { 13, 99, 57, 188, 72, 94, 162, 76, 141, 84, 42, 174, 131, 114, 184 };
        internal static readonly int[] Key17 = new int[] { 98, 99, 52, 120, 174, 178, 142, 66, 78, 17, 40, 80, 95, 54 };
        internal static readonly int[] Key20 = new int[] { 19, 113, 113, 151, 162, 174, 103, 19, 73, 24, 151, 162, 103, 174, 152 };
        internal static readonly int[] Key21 = new int[] { 84, 62, 24, 14, 189, 78, 48 };
        internal static readonly int[] Key22 = new int[] { 84, 131, 111, 94, 76, 41, 26, 78, 24, 47, 120, 99, 174, 103, 114, 54 };
        internal static readonly int[] Key23 = new int[] { 35, 84, 7, 12, 66, 177, 40, 104, 103, 184 };
        internal static readonly int[] Key24 = new int[] { 0, 76, 127, 50, 94, 57, 63, 80, 40, 76, 68, 54 };
        internal static readonly int[] Key25 = new int[] { 14, 53, 174, 17, 189, 113, 152, 109, 120, 111, 131, 62, 95, 85 };
        internal static readonly int[] Key26 = new int[] { 2, 41, 64, 40, 99, 66, 14, 120, 73, 184 };
        internal static readonly int[] Key27 = new int[] { 14, 89, 133, 39, 150, 94, 158, 78, 25, 127, 89, 171, 50, 140, 68, 142 };


        /// <summary>
        /// Returns four entries: the three camera entries are filtered LogicalTreeNode extents, so
        /// consumers must unwrap LinkedObject, while the decoder entry holds the decoder objects
        /// themselves. Callers build the map once and share it across the channel counts.
        /// </summary>
        internal static IDictionary<Type, ICollection> GetLicenseRelevantChannelsByType(IObjectBroker broker)
        {
            var vcsCameras = broker[typeof(LogicalTreeNode)].Filter(FilterExpressionLinkedObject, typeof(VcsCameraDataObject));
            var onvifCameras = broker[typeof(LogicalTreeNode)].Filter(FilterExpressionLinkedObject, typeof(OnvifCameraDataObject));
            var anyCameras = broker[typeof(LogicalTreeNode)].Filter(FilterExpressionLinkedObject, typeof(AnyCameraDataObject));
            var vcsDecoders = broker[typeof(VcsDecoderChannelDataObject)];
            var type2Elements = new Dictionary<Type, ICollection>(4)
                                    {
                                        { typeof (VcsCameraDataObject), vcsCameras },
                                        { typeof (OnvifCameraDataObject), onvifCameras },
                                        { typeof (AnyCameraDataObject), anyCameras },
                                        { typeof (VcsDecoderChannelDataObject), vcsDecoders }
                                    };
            return type2Elements;
        }

        /// <summary>
        /// Returns true if the camera or one of its parent devices is a VRM.
        /// </summary>
        private static bool IsVrmCamera(VideoSDKCameraDataObject tag)
        {
            // Returns true when it meets a BaseVrmDataObject; while the element is a composite
            // device it moves to its parent, and it stops at the first element that is neither a
            // VRM nor composite, or at a null parent.
            DataObject element = tag as DataObject;
            while (element != null)
            {
                if (element is BaseVrmDataObject)
                {
                    return true;
                }
                var dev = element as ObjectR.CompositeDeviceDataObject;
                if (dev != null)
                {
                    element = dev.Parent;
                }
                else
                {
                    break;
                }
            }
            return false;
        }


        /// <summary>
        /// Unwraps each tree node to a TCam, keeps it when the filter passes and, in power viewer
        /// mode, when IsVrmCamera is false, then counts distinct cameras. Example: two tree nodes
        /// linking the same camera count as 1.
        /// </summary>
        private static long GetChannelCountByFilter<TCam>(Predicate<TCam> filter, IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer) where TCam : class, VideoSDKCameraDataObject
        {
            long camCount = 0;
            // The map must hold an entry for typeof(TCam), otherwise the indexer throws
            // KeyNotFoundException; GetLicenseRelevantChannelsByType supplies only the three
            // camera types used here.
            var cameras = type2CamsOfType[typeof(TCam)];
            var camsHT = new Hashtable(cameras.Count);
            foreach (var obj in cameras)
            {
                LogicalTreeNode logTree = obj as LogicalTreeNode;

                if (logTree != null)
                {
                    var cam = logTree.LinkedObject as TCam;

                    if (cam != null && filter(cam))
                    {
                        // In power viewer mode cameras flagged by IsVrmCamera are left out here;
                        // GetDvrCount counts VRMs instead.
                        if (!isPowerViewer || !IsVrmCamera(cam))
                        {
                            camsHT[cam] = cam;
                        }
                    }
                }
            }

            // The IsDebugEnabled guard avoids enumerating the counted cameras when debug logging
            // is off.
            if (LogManager.GetLogger("ESN_Ecil").IsDebugEnabled)
            {
                ConfiguredCamsDebugLog<TCam>(camsHT);
            }

            camCount = camsHT.Count;
            return camCount;
        }

        /// <summary>
        /// Logs the display name of each counted camera under the "ESN_Ecil" logger; keys that are
        /// not TCam are skipped.
        /// </summary>
        private static void ConfiguredCamsDebugLog<TCam>(Hashtable camsHT) where TCam : class, VideoSDKCameraDataObject
        {
            LogManager.GetLogger("ESN_Ecil").Debug("Configured Encoder channels:");
            foreach (var key in camsHT.Keys)
            {
                TCam cam = key as TCam;
                if (cam != null)
                {
                    LogManager.GetLogger("ESN_Ecil").Debug(cam.DisplayName);
                }
            }
        }

        /// <summary>
        /// Adds DiBos servers and DVR servers; in power viewer mode every VrmDataObject also
        /// counts. Example: 2 DiBos + 1 DVR with 3 VRMs give 3 normally and 6 in power viewer mode.
        /// </summary>
        internal static long GetDvrCount(IObjectBroker broker, bool isPowerViewer)
        {
            long dvrCount = broker[typeof(DiBosServerDeviceDataObject)].Count;
            dvrCount += broker[typeof(DvrServerDeviceDataObject)].Count;
            if (isPowerViewer)
            {
                dvrCount += broker[typeof(VrmDataObject)].Count;
            }
            return dvrCount;
        }

        /// <summary>
        /// The typed foreach casts every element of the extent and would throw InvalidCastException
        /// on another type; the int counter is widened to long on return.
        /// </summary>
        internal static long GetOpClientOfflineGroupCount(IObjectBroker broker)
        {
            int opClientOfflineGroupCount = 0;
            IExtent groupsWithPermissions = broker[typeof(UserGroupDirectiveObject)];
            foreach (UserGroupDirectiveObject group in groupsWithPermissions)
            {
                if (group.OpClientOfflineModeEnabled)
                {
                    opClientOfflineGroupCount++;
                }
            }

            return opClientOfflineGroupCount;
        }

        /// <summary>
        /// Sums keyboards assigned to workstations and to decoder devices.
        /// </summary>
        internal static long GetAssignedKeyboardCount(IObjectBroker broker)
        {
            long assiendKeyboardsCount = 0;
            assiendKeyboardsCount += GetKeyboardCount<WorkstationDataObject>(broker);
            assiendKeyboardsCount += GetKeyboardCount<DecoderDeviceDataObject>(broker);
            return assiendKeyboardsCount;
        }

        /// <summary>
        /// Counts elements of type T whose HasKeyboard is set; elements not implementing
        /// IKeyboardAssignable are skipped.
        /// </summary>
        internal static long GetKeyboardCount<T>(IObjectBroker broker) where T : IKeyboardAssignable
        {
            long keyboardCount = 0;
            IExtent elements = broker[typeof(T)];
            foreach (var obj in elements)
            {
                var element = obj as IKeyboardAssignable;
                if (element != null && element.HasKeyboard)
                {
                    keyboardCount++;
                }
            }

            return keyboardCount;
        }

        internal static long GetServersCount(IObjectBroker broker)
        {
            // The set makes each server count once. Example: one server enabled in the access
            // lists of two enterprise groups, plus another server in one group, gives 2.
            HashSet<ServerDataObject> subsystems = new HashSet<ServerDataObject>();
            IExtent userGroups = broker[typeof(UserGroupBaseDataObject)];
            foreach (var obj in userGroups)
            {
                var userGroup = obj as UserGroupBaseDataObject;
                // Only enterprise user groups count, and only servers whose access entry is
                // enabled and which are not null.
                if(userGroup != null && userGroup.UserGroupType == ObjectRepository.Packages.Core.UserGroupType.Enterprise && userGroup.ServerAccessList != null)
                {
                    foreach (ServerAccessDataObject serverAcess in userGroup.ServerAccessList)
                    {
                        if (serverAcess.UserGroupAccessEnabled && serverAcess.Server != null)
                        {
                            subsystems.Add(serverAcess.Server);
                        }
                    }
                }
            }
            return subsystems.Count;
        }

        internal static long GetTranscodingServices(IObjectBroker broker)
        {
            // Every MobileVideoServiceDataObject counts as one transcoding service.
            IExtent mobileVideoServices = broker[typeof(MobileVideoServiceDataObject)];
            return mobileVideoServices.Count;
        }

        internal static long GetIntrusionPanels(IObjectBroker broker)
        {
            // Every IntrusionPanelDeviceDataObject counts as one panel.
            IExtent intrusionPanels = broker[typeof(IntrusionPanelDeviceDataObject)];
            return intrusionPanels.Count;
        }

        internal static bool IsUsageOfOnlineMapsEnabled(IObjectBroker broker)
        {
            // Reads the first map configuration; when none exists the null-conditional chain
            // yields false.
            var mapConfig = broker[typeof(MapConfigurationDataObject)].GetFirst<MapConfigurationDataObject>();

            return mapConfig?.IsUsageOfOnlineMapsEnabled ?? false; 
        }

        internal static bool IsMapBasedTrackingAssistantEnabled(IObjectBroker broker)
        {
            // Reads the first system settings object; when none exists the result is false.
            var systemSettings = broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();

            return systemSettings?.IsMapBasedTrackingAssistantEnabled ?? false;
        }

        /// <summary>Licenses the feature check.</summary>
        /// <param name="database">The database.</param>
        /// <returns>True means OK, False error.</returns>
        public static bool LicenseFeatureCheck(Database database, ICheckType checker)
        {
            // Opens its own broker and transaction, and both are disposed when the check returns;
            // a null checker falls back to CheckTypeAll.
            using (IObjectBroker broker = new ObjectBroker(database))
            {
                using (broker.Transaction.Begin())
                {
                    if (checker == null)
                    {
                        checker = CheckTypeAll;
                    }
                    return checker.Check(broker);
                }
            }
        }

        /// <summary>Licenses the feature check.</summary>
        /// <param name="version">The working version.</param>
        /// <returns>True means OK, False error.</returns>
        public static bool LicenseFeatureCheck(ElementVersion version, ICheckType checker)
        {
            using (IObjectBroker broker = ObjectRepositoryAccess.CreateObjectBroker())
            {
                // WorkingVersion is assigned before Begin, so the check reads the configuration of
                // the given version.
                broker.Transaction.WorkingVersion = version;
                broker.Transaction.Begin();
                if (checker == null)
                {
                    checker = CheckTypeAll;
                }
                return checker.Check(broker);
            }
        }

        /// <summary>Licenses the feature check.</summary>
        /// <param name="broker">The broker.</param>
        /// <returns>True means OK, False error.</returns>
        public static bool LicenseFeatureCheck(IObjectBroker broker, ICheckType checker)
        {
            // Uses the caller's broker as it stands; the caller owns its transaction and disposal.
            if (checker == null)
            {
                checker = CheckTypeAll;
            }
            return checker.Check(broker);
        }

        /// <summary>Licenses the multisite feature check.</summary>
        /// <param name="broker">The broker.</param>
        /// <returns>Bolean</returns>
        private static bool LicenseMultisiteFeatureCheck(IObjectBroker broker)
        {
            // Fails when no license checker is registered or no base package is active; otherwise
            // compares the distinct enterprise server count with the licensed quantity, then
            // checks the version range.
            var licensedFeatureChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ILicensedFeatureChecker>();
            bool result;
            if (licensedFeatureChecker != null && licensedFeatureChecker.IsAnyBasePackageActive())
            {
                string s = ConvertFeature(Key12);
                long nrOfOnlineSdks = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key7);
                Version versionMin = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);

                s = ConvertFeature(Key25);
                Version versionMax = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);

                // Locking on the broker object serializes the counting with any other code that
                // locks the same broker.
                lock (broker)
                {
                    long currSdksLic = GetServersCount(broker);

                    if (currSdksLic > nrOfOnlineSdks)
                    {
                        result = false;
                    }
                    else if (!CheckSwVersion(versionMax, versionMin))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>Licenses the devices feature check.</summary>
        /// <param name="broker">The broker.</param>
        /// <returns>Boolean</returns>
        private static bool LicenseDevicesFeatureCheck(IObjectBroker broker)
        {
            // All licensed values are read before the lock; the conditions inside run in order and
            // the first one exceeded returns false without evaluating the rest. Example: 12
            // cameras against a limit of 10 fail before dual recording is counted.
            var licensedFeatureChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ILicensedFeatureChecker>();
            bool result;
            if (licensedFeatureChecker != null && licensedFeatureChecker.IsAnyBasePackageActive())
            {
                string s = ConvertFeature(Key1);
                long nrOfEncoderChannels = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key14);
                long nrOfVrmWithPrimaryVrmChannels = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key15);
                long nrOfVrmWithFailoverVrmChannels = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key2);
                long nrOfDVRs = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key8);
                long nrOfScKeyboards = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key13);
                long nrOfTranscodingServices = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key16);
                long nrOfIntrusionPanels = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key17);
                long nrOfUnmanagedSites = licensedFeatureChecker.GetLicensedQuantityForFeature(s);

                s = ConvertFeature(Key22);
                long nrOfPersonIdentificationChannels = licensedFeatureChecker.GetLicensedQuantityForFeature(s);
                s = ConvertFeature(Key23);
                long nrOfLicensePlateReaderDevices = licensedFeatureChecker.GetLicensedQuantityForFeature(s);
                s = ConvertFeature(Key26);
                bool isUsageOfOnlineMapsLicensed = licensedFeatureChecker.IsFeatureLicensed(s);

                s = ConvertFeature(Key27);
                bool isMapBasedTrackingAssistantLicensed = licensedFeatureChecker.IsFeatureLicensed(s);

                s = ConvertFeature(Key20);
                bool isOfflineOpClientLicensed = licensedFeatureChecker.IsFeatureLicensed(s);



                s = ConvertFeature(Key7);
                Version versionMin = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);

                s = ConvertFeature(Key25);
                Version versionMax = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);

                lock (broker)
                {
                    // The map is built once and shared by the three channel counts so each sees
                    // the same snapshot of tree nodes.
                    IDictionary<Type, ICollection> type2relevantElementsHT = GetLicenseRelevantChannelsByType(broker);
                    // The power viewer flag changes both the camera counts and the DVR count.
                    bool isPowerViewer = PowerViewerInformationProvider.IsPowerViewerConfiguration(broker);
                    if (CameraAndSiteCountProvider.GetCameraCount(type2relevantElementsHT, isPowerViewer) > nrOfEncoderChannels)
                    {
                        result = false;
                    }
                    else if (CameraAndSiteCountProvider.GetDualRecordingVrmChannelCount(type2relevantElementsHT, isPowerViewer) > nrOfVrmWithPrimaryVrmChannels)
                    {
                        result = false;
                    }
                    else if (CameraAndSiteCountProvider.GetFailoverVrmChannelCount(type2relevantElementsHT, isPowerViewer) > nrOfVrmWithFailoverVrmChannels)
                    {
                        result = false;
                    }
                    else if (CameraAndSiteCountProvider.GetPersonIdentificationChannels(broker) > nrOfPersonIdentificationChannels)
                    {
                        result = false;
                    }
                    else if (CameraAndSiteCountProvider.GetLicensePlateReaderDeviceCount(broker) > nrOfLicensePlateReaderDevices)
                    {
                        result = false;
                    }
                    else if (CameraAndSiteCountProvider.GetUnmanagedSites(broker) > nrOfUnmanagedSites)
                    {
                        result = false;
                    }
                    else if (GetDvrCount(broker, isPowerViewer) > nrOfDVRs)
                    {
                        result = false;
                    }
                    else if (GetAssignedKeyboardCount(broker) > nrOfScKeyboards)
                    {
                        result = false;
                    }
                    else if (GetTranscodingServices(broker) > nrOfTranscodingServices)
                    {
                        result = false;
                    }
                    else if (GetIntrusionPanels(broker) > nrOfIntrusionPanels)
                    {
                        result = false;
                    }
                    else if (!isUsageOfOnlineMapsLicensed && IsUsageOfOnlineMapsEnabled(broker))
                    {
                        result = false;
                    }
                    else if (!isMapBasedTrackingAssistantLicensed && IsMapBasedTrackingAssistantEnabled(broker))
                    {
                        result = false;
                    }
                    else if (!isOfflineOpClientLicensed && GetOpClientOfflineGroupCount(broker) > 0)
                    {
                        result = false;
                    }
                    else if (!CheckSwVersion(versionMax, versionMin))
                    {
                        result = false;
                    }
                    else if(!LicensePowerviewerModeCheck(broker))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Requires an active base package before asking whether the offline client feature is
        /// licensed; a null checker yields false.
        /// </summary>
        private static bool LicenseOfflineOpClientFeatureCheck(ILicensedFeatureChecker featureChecker)
        {
            if (featureChecker != null && featureChecker.IsAnyBasePackageActive())
            {
                string f = ConvertFeature(Key20);
                return featureChecker.IsFeatureLicensed(f);
            }
            return false;
        }

        /// <summary>
        /// Licenses the software version feature check.
        /// </summary>
        /// <returns>
        /// Boolean.
        /// </returns>
        private static bool LicenseSoftwareVersionFeatureCheck()
        {
            // Does not require an active base package, unlike the multisite and device checks; it
            // fails only when no license checker is registered.
            var licensedFeatureChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ILicensedFeatureChecker>();
            if (licensedFeatureChecker != null)
            {
                string s = ConvertFeature(Key7);
                Version versionMin = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);

                s = ConvertFeature(Key25);
                Version versionMax = licensedFeatureChecker.GetLicensedVersionStampForFeature(s);
                return CheckSwVersion(versionMax, versionMin);
            }

            return false;
        }

        /// <summary>
        /// When maxVersion equals 0.0 any software version passes; otherwise the running
        /// major.minor must lie within minVersion and maxVersion inclusive. Example: 5.0 to 5.1
        /// accepts 5.1 and rejects 5.2.
        /// </summary>
        private static bool CheckSwVersion(Version minVersion, Version maxVersion)
        {
            if (maxVersion.Equals(new Version(0, 0)))
            {
                return true;
            }
            Version swVersion = Assembly.GetExecutingAssembly().GetName().Version;
            var swVer = new Version(swVersion.Major, swVersion.Minor);
            return minVersion <= swVer && swVer <= maxVersion;
        }

        /// <summary>
        /// Writes current setted limits and configured values to log file.
        /// </summary>
        public static void LogResults(IObjectBroker broker)
        {
            // Recomputes every count independently of the checks and logs each next to its
            // licensed value; with no active base package it logs one error and stops.
            ILog logger = LogManager.GetLogger(typeof(FeatureStatusVerifcation));

            var licensedFeatureChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ILicensedFeatureChecker>();
            if (!licensedFeatureChecker.IsAnyBasePackageActive())
            {
                logger.Error("No base license package installed... features not available.");
                return;
            }
            bool isPowerViewer = PowerViewerInformationProvider.IsPowerViewerConfiguration(broker);
            IDictionary<Type, ICollection> type2relevantElementsHT = GetLicenseRelevantChannelsByType(broker);

            logger.Info("Enc/Dec channels:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key1))) + " Current configuration: " + Convert.ToString(CameraAndSiteCountProvider.GetCameraCount(type2relevantElementsHT, isPowerViewer)));
            logger.Info("Fail. VRM channels:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key15))) + " Current configuration: " + Convert.ToString(CameraAndSiteCountProvider.GetFailoverVrmChannelCount(type2relevantElementsHT, isPowerViewer)));
            logger.Info("Dual VRM channels:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key14))) + " Current configuration: " + Convert.ToString(CameraAndSiteCountProvider.GetDualRecordingVrmChannelCount(type2relevantElementsHT, isPowerViewer)));
            logger.Info("Digital video recorders:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key2))) + " Current configuration: " + Convert.ToString(GetDvrCount(broker, isPowerViewer)));
            logger.Info("Sub Systems:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key12))) + " Current configuration: " + Convert.ToString(GetServersCount(broker)));
            logger.Info("Transcoding Services:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key13))) + " Current configuration: " + Convert.ToString(GetTranscodingServices(broker)));
            logger.Info("Intrusion Panels:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key16))) + " Current configuration: " + Convert.ToString(GetIntrusionPanels(broker)));
            logger.Info("Unmanaged Sites:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key17))) + " Current configuration: " + Convert.ToString(CameraAndSiteCountProvider.GetUnmanagedSites(broker)));
            logger.Info("Keyboards:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key8))) + " Current configuration: " + Convert.ToString(GetAssignedKeyboardCount(broker)));
            // Only the licensed workstation quantity is logged; no current count is computed.
            logger.Info("Workstations:  License limit: " + Convert.ToString(licensedFeatureChecker.GetLicensedQuantityForFeature(ConvertFeature(Key24))) + " Current configuration: (not applicable)");
            // For boolean features the "limit" is logged as True or False rather than a quantity.
            logger.Info("Offline Operator Client:  License limit: " + Convert.ToString(licensedFeatureChecker.IsFeatureLicensed(ConvertFeature(Key20))) + " Current configuration: " + Convert.ToString(GetOpClientOfflineGroupCount(broker)));
            logger.Info("Online Maps:  License limit: " + Convert.ToString(licensedFeatureChecker.IsFeatureLicensed(ConvertFeature(Key26))) + " Current configuration: " + Convert.ToString(IsUsageOfOnlineMapsEnabled(broker)));
            logger.Info("Map-based tracking:  License limit: " + Convert.ToString(licensedFeatureChecker.IsFeatureLicensed(ConvertFeature(Key27))) + " Current configuration: " + Convert.ToString(IsMapBasedTrackingAssistantEnabled(broker)));
        }

        /// <summary>
        /// Strategy for checks that need only the license checker, not repository data.
        /// </summary>
        public interface IFeatureLicensedType
        {
            bool IsFeatureLicensed(ILicensedFeatureChecker licensedFeatureChecker);
        }

        /// <summary>
        /// Strategy behind CheckTypeAll.
        /// </summary>
        private sealed class CheckAll : ICheckType
        {
            public bool Check(IObjectBroker broker)
            {
                return LicenseDevicesFeatureCheck(broker) && LicenseMultisiteFeatureCheck(broker);
            }
        }

        /// <summary>
        /// Strategy behind CheckTypeMultisiteOnly.
        /// </summary>
        private sealed class CheckMultiSiteOnly : ICheckType
        {
            public bool Check(IObjectBroker broker)
            {
                return LicenseMultisiteFeatureCheck(broker);
            }
        }

        /// <summary>
        /// Strategy behind CheckTypeDevicesOnly.
        /// </summary>
        private sealed class CheckDevicesOnly : ICheckType
        {
            public bool Check(IObjectBroker broker)
            {
                return LicenseDevicesFeatureCheck(broker);
            }
        }

        /// <summary>
        /// Strategy behind CheckTypeSwVersionOnly; the broker argument is not used.
        /// </summary>
        private sealed class CheckSwVersionOnly : ICheckType
        {
            public bool Check(IObjectBroker broker)
            {
                return LicenseSoftwareVersionFeatureCheck();
            }
        }

        /// <summary>
        /// Joins three fixed sentences into one character array and appends the character at each
        /// index in order, so the result is as long as the input array; an index outside the text
        /// throws IndexOutOfRangeException.
        /// </summary>
        internal static string ConvertFeature(int[] convertling)
        {
            string alphabet = "WRONG ARRAY DIMENSION! ACTION CANCELED." +
                              "Binary check mismatch. Value not up-to-date. Program reset." +
                              "Unexpected workflow quantifier! Keep checking job HealthState. Final Job count value is zero!";
            char[] featureConvert = alphabet.ToCharArray();
            StringBuilder convert = new StringBuilder(convertling.Length);
            foreach (int t in convertling)
            {
                convert.Append(featureConvert[t]);
            }
            return convert.ToString();
        }

        /// <summary>
        /// Passes only when configuration and license agree: a power viewer configuration without
        /// the license fails, and so does the license without that configuration. The installation
        /// type appears only in the log line.
        /// </summary>
        private static bool LicensePowerviewerModeCheck(IObjectBroker broker)
        {
            bool powerviewerConfig = PowerViewerInformationProvider.IsPowerViewerConfiguration(broker);
            bool powerviewerLicense = IsPowerViewerModeLicensed();
            logger.InfoFormat("GARTEVO Viewer | installation: {0}, config: {1}, license: {2}", InstallationTypeInfoProvider.IsInstallationTypePowerViewer(), powerviewerConfig, powerviewerLicense);
            return (powerviewerConfig==powerviewerLicense);
        }

        /// <summary>
        /// Asks the registered license checker whether the power viewer feature is licensed; no
        /// base package test is made here.
        /// </summary>
        public static bool IsPowerViewerModeLicensed()
        {
            var licensedFeatureChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ILicensedFeatureChecker>();

            string f = ConvertFeature(Key21);
            bool isPowerViewerMode = licensedFeatureChecker.IsFeatureLicensed(f);
            return isPowerViewerMode;
        }

        /// <summary>
        /// Strategy behind CheckTypeOfflineOpClientOnly.
        /// </summary>
        private sealed class CheckOfflineOpClientOnly : IFeatureLicensedType
        {
            public bool IsFeatureLicensed(ILicensedFeatureChecker licensedFeatureChecker)
            {
                return LicenseOfflineOpClientFeatureCheck(licensedFeatureChecker);
            }
        }

        /// <summary>
        /// Public and writable, so assigning another ICameraAndSiteCountProvider changes the counts
        /// used by LicenseDevicesFeatureCheck and LogResults; it is read only when those methods
        /// run.
        /// </summary>
        public static ICameraAndSiteCountProvider CameraAndSiteCountProvider = new DefaultCameraAndSiteCountProvider();
    }
}
