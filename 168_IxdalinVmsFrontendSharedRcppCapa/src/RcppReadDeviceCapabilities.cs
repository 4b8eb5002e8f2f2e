/*
 * Reads device capabilities through an RCPP connection manager and turns them into
 * GenericCapabilities records. For each ConnectionArg, RetrieveDataAsynchronously creates one
 * RcppDeviceCapabilities record and registers a series of requests, each with a callback that
 * fills in part of that record. It then passes Execute an action that hands the whole list to
 * FirstCallback. In decoder scope, FirstCallback adds per-output layout requests and a second
 * Execute before the caller's callback runs. The synchronous overloads block on a shared
 * AutoResetEvent until that callback signals it or the timeout passes. The ICapabilitiesReader
 * members map the raw records to GenericCapabilities keyed by IP address, using VcsDeviceFactory
 * defaults where a device has no codec API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using log4net;
using ObjectRepository.Packages.Vms;
using CodecPair = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.CodecPair;
using GenericDeviceFamilyEnum = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.GenericDeviceFamilyEnum;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities.Imp
{
    /// <summary>
    /// Implements both a raw reader that returns RcppDeviceCapabilities lists and
    /// ICapabilitiesReader, which returns GenericCapabilities. The second is built on top of the
    /// first, so both go through the same request sequence and the same connection manager
    /// instance.
    /// </summary>
    public class RcppReadDeviceCapabilities : IRcppReadDeviceCapabilities, ICapabilitiesReader
    {
        #region Private Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(RcppReadDeviceCapabilities));

        /// <summary>
        /// Codec value written for both streams, and as the single default pair, when a Cpp3p5/Cpp4
        /// device's codecs come from factory defaults rather than from the device.
        /// </summary>
        private const int H264Mp = 3;

        private const int VideoLine1 = 1;

        private const int VideoLine4 = 4;

        /// <summary>
        /// Layout list stored for a decoder output channel whose GetDecoderLayoutList request
        /// fails.
        /// </summary>
        private static readonly int DefaultDecoderLayoutCode = DecoderLayoutCodes.SingleView;

        private static readonly string DefaultDecoderCtn = "unknown";

        /// <summary>
        /// Created once per reader by the factory passed to the constructor. Every request, Execute
        /// call and IsAsyncRetrieveData check goes through this single instance.
        /// </summary>
        private readonly IRcppConnectionManager rcppConnectionManager;

        /// <summary>
        /// Timeout used by the RetrieveData overloads that take no explicit timeout. It is set only
        /// in the constructor and exposed through DefaultTimeout.
        /// </summary>
        private TimeSpan defaultTimeout;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Converts timeoutSec into a TimeSpan. Any negative value becomes -1 ms, which
        /// WaitHandle.WaitOne treats as an unlimited wait.
        /// </summary>
        public RcppReadDeviceCapabilities(IRcppConnectionManagerFactory rcppConnectionManagerFactory, int timeoutSec, ReadingScope readingScope)
        {
            ReadingScope = readingScope;
            rcppConnectionManager = rcppConnectionManagerFactory.Create();
            if (timeoutSec < 0)
            {
                defaultTimeout = new TimeSpan(0, 0, 0, 0, -1);
            }
            else
            {
                // Splits the seconds into hours, minutes and seconds. For example, 3725 gives
                // 3725/3600 = 1 hour, (3725/60)%60 = 2 minutes and 3725%60 = 5 seconds, that is
                // 01:02:05. Hours are not reduced further, so large values stay exact.
                defaultTimeout = new TimeSpan(timeoutSec / 3600, (timeoutSec / 60) % 60, timeoutSec % 60);
            }
        }

        #endregion Constructor

        #region ICapabilitiesReader

        public ReadingScope ReadingScope { get; }

        public TimeSpan DefaultTimeout => defaultTimeout;

        /// <summary>
        /// Optional lookup from hardware id to DeviceTypeData. When it is null, the
        /// hardware-version callback leaves DeviceFamily and RecordingCapability untouched, and the
        /// platform fallback in the device-capabilities callback is skipped.
        /// </summary>
        public IDeviceTypeDataTranslator DeviceTypeTranslator { get; set; }


        /// <summary>
        /// Blocking single-device read that uses the timeout given to the constructor.
        /// </summary>
        public List<RcppDeviceCapabilities> RetrieveData(ConnectionArg connectionArg)
        {
            return RetrieveData(connectionArg, defaultTimeout);
        }

        /// <summary>
        /// Blocks the calling thread until the asynchronous read delivers its list or the timeout
        /// elapses. If the timeout elapses first, the empty list created here is returned.
        /// </summary>
        public List<RcppDeviceCapabilities> RetrieveData(ConnectionArg connectionArg, TimeSpan timeout)
        {
            var result = new List<RcppDeviceCapabilities>();
            // Clears a signal that may be left over from an earlier call whose callback ran only
            // after that call had stopped waiting. Without this, the wait below could return at
            // once with an empty result.
            syncjobFinishedEvent.Reset();
            RetrieveDataAsynchronously(connectionArg, a =>
            {
                // Replaces the local list with the one delivered by FirstCallback. A callback that
                // runs after WaitOne has timed out no longer changes what this call returned.
                result = a;
                syncjobFinishedEvent.Set();
            });
            syncjobFinishedEvent.WaitOne(timeout);
            return result;
        }

        public List<RcppDeviceCapabilities> RetrieveData(ConnectionArg[] ipAddresses)
        {
            return RetrieveData(ipAddresses, defaultTimeout);
        }

        /// <summary>
        /// Same blocking pattern as the single-device overload, for several devices read in one
        /// batch.
        /// </summary>
        public List<RcppDeviceCapabilities> RetrieveData(ConnectionArg[] ipAddresses, TimeSpan timeout)
        {
            var result = new List<RcppDeviceCapabilities>();
            // RetrieveDataAsynchronously returns without ever invoking its callback when it has no
            // devices to process. Waiting in that case would block for the full timeout, or
            // forever when the timeout is infinite, so the empty list is returned straight away.
            if (ipAddresses == null || ipAddresses.Length == 0)
            {
                return result;
            }
            syncjobFinishedEvent.Reset();
            RetrieveDataAsynchronously(ipAddresses, a =>
            {
                result = a;
                syncjobFinishedEvent.Set();
            });
            syncjobFinishedEvent.WaitOne(timeout);
            return result;
        }

        /// <summary>
        ///     Gets whether an asynchronous call of RetrieveData is in progress
        /// </summary>
        /// <returns></returns>
        public bool IsAsyncRetrieveData()
        {
            // Forwards to the connection manager, so it reflects that manager's execution state
            // rather than any flag kept by this class.
            return rcppConnectionManager.IsExecutionRunning();
        }

        #endregion ICapabilitiesReader

        #region Private Fields

        /// <summary>
        /// Shared by both blocking RetrieveData overloads on this instance. Its signal passes from
        /// the read's callback to the waiting thread.
        /// </summary>
        private readonly AutoResetEvent syncjobFinishedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Counts calls to RetrieveDataAsynchronously. It is incremented atomically, and the logged
        /// value is the count before the current call.
        /// </summary>
        private int connectCounter;

        #endregion Private Fields

        /// <summary>
        /// Wraps the single argument in a one-element array, so the batch path always has one
        /// device to process and always reaches Execute.
        /// </summary>
        public void RetrieveDataAsynchronously(ConnectionArg connectionArg, Action<List<RcppDeviceCapabilities>> callback)
        {
            RetrieveDataAsynchronously(new[] { connectionArg }, callback);
        }

        /// <summary>
        /// Registers every request for every device first, then calls Execute once. The callbacks
        /// capture the per-device result object declared inside the loop, so each reply is written
        /// into the record of the device it belongs to. The caller's callback is reached only
        /// through Execute and FirstCallback.
        /// </summary>
        public void RetrieveDataAsynchronously(ConnectionArg[] ipAddresses, Action<List<RcppDeviceCapabilities>> callback)
        {
            Logger.DebugFormat("connectCounter: {0}", connectCounter);
            Interlocked.Increment(ref connectCounter);

            // Set to false before any request of this batch is registered, on every call.
            rcppConnectionManager.DoDisconnectBeforeExecute = false;
            var count = 0;
            var results = new List<RcppDeviceCapabilities>();
            foreach (var connectItem in ipAddresses)
            {
                Logger.DebugFormat("start reading for {0}, {1}", connectItem.Protocol, connectItem.IpAddress);
                // The record is added to the list before its requests are registered. This keeps
                // the result order the same as the input order, including for devices whose
                // requests all fail.
                var result = new RcppDeviceCapabilities(connectItem.Protocol, connectItem.IpAddress, connectItem.Password);
                results.Add(result);
                rcppConnectionManager.GetHardwareVersion(
                    connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                    (success, hardwareId) =>
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("GetHardwareVersion success={0}", success);
                        }
                        // The hardware-version reply counts as evidence for both the TLS
                        // connection stage and the RCPP login stage, with the same success flag
                        // recorded for each.
                        result.AddStageCall("GetHardwareVersion", ResultStageEnum.TlsConnecction, success);
                        result.AddStageCall("GetHardwareVersion", ResultStageEnum.RcppLogin, success);
                        result.AddCall(success);
                        // Hwid is assigned whether or not the call succeeded. Later steps rely on
                        // it: CopyDeviceCapabilities drops any device whose Hwid stays 0, and the
                        // platform fallback and volume rule look it up.
                        result.Hwid = hardwareId;
                        // Volume support depends on both Hwid and NumberOfAudioIn, which arrive in
                        // separate replies. This rule runs after each of the two replies, so
                        // whichever arrives second sees both values.
                        UpdateSupportVolumeSettings(result);

                        DeviceTypeData deviceTypeData;
                        if (DeviceTypeTranslator != null && DeviceTypeTranslator.TryGetDataById(result.Hwid, out deviceTypeData))
                        {
                            // An empty family or "none" (any letter case, via ToLower) maps to
                            // Cpp5 without parsing. Any other text must be a ChipSet name, or
                            // ConvertChipSetToFamily throws.
                            if (string.IsNullOrEmpty(deviceTypeData.DeviceFamily) || deviceTypeData.DeviceFamily.ToLower() == "none")
                            {
                                result.DeviceFamily = GenericDeviceFamilyEnum.Cpp5;
                            }
                            else
                            {
                                result.DeviceFamily = ConvertChipSetToFamily(deviceTypeData);
                            }
                            if (string.IsNullOrEmpty(deviceTypeData.DualRecordingCapability))
                            {
                                result.RecordingCapability = GenericRecordingCapabilityEnum.NotAvailable;
                            }
                            else
                            {
                                // Parses the text as a GenericRecordingCapabilityEnum member name
                                // or number. Any other string makes Enum.Parse throw an
                                // ArgumentException inside this callback.
                                result.RecordingCapability =
                                    (GenericRecordingCapabilityEnum)Enum.Parse(typeof(GenericRecordingCapabilityEnum), deviceTypeData.DualRecordingCapability);
                            }
                        }
                    });

                rcppConnectionManager.GetCapabilityList(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                    (success, capabilityList) =>
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("GetCapabilityList success={0}", success);
                        }
                        // Capability-list replies are recorded under the same two stages as the
                        // hardware-version reply, so either call can show whether the connection
                        // and login worked.
                        result.AddStageCall("GetCapabilityList", ResultStageEnum.TlsConnecction, success);
                        result.AddStageCall("GetCapabilityList", ResultStageEnum.RcppLogin, success);
                        result.AddCall(success);
                        // Counts stay at their defaults when the list is null, even if success was
                        // reported. The volume rule is then not re-run from this callback.
                        if (capabilityList != null)
                        {
                            result.NumberOfVideoIn = capabilityList.NumberOfVideoIn;
                            result.NumberOfVideoOut = capabilityList.NumberOfVideoOut;
                            result.NumberOfAudioIn = capabilityList.NumberOfAudioIn;
                            result.NumberOfAudioOut = capabilityList.NumberOfAudioOut;
                            result.NumberOfInputs = capabilityList.NumberOfInputs;
                            result.NumberOfRelays = capabilityList.NumberOfRelays;
                            result.NumberOfSerialPorts = capabilityList.NumberOfSerialPorts;
                            result.SupportUDPEncryption = capabilityList.SupportUDPEncryption;
                            UpdateSupportVolumeSettings(result);
                        }
                    });
                // Device scope sends the full set of encoder-related requests. Every other scope
                // takes the else branch, which only reads the CTN and the device type ids.
                if (ReadingScope == ReadingScope.Device)
                {
                    rcppConnectionManager.GetCtn(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, ctn) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetCtn success={0}", success);
                            }
                            result.AddStageCall("GetCtn", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            if (success)
                            {
                                // On failure Ctn keeps its earlier value. In device scope there is
                                // no default CTN, unlike the decoder branch.
                                result.Ctn = ctn;
                            }
                        });
                    rcppConnectionManager.GetDeviceCapabilities(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, subdevice) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetDeviceCapabilities success={0}", success);
                            }
                            result.AddStageCall("GetDeviceCapabilities", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            if (subdevice != null)
                            {
                                // Overwrites the UDP encryption flag that may already have been
                                // set by the capability-list reply. Whichever of the two callbacks
                                // runs later decides the final value.
                                result.SupportUDPEncryption = subdevice.SupportUDPEncrytion;
                                result.IsPtzCamera = subdevice.IsPtzCamera;
                                result.Platform = (GenericDevicePlatformEnum)subdevice.Platform;
                                // An undefined platform, or the raw value 0x100, is replaced by
                                // the platform name stored for this hardware id. The lookup uses
                                // result.Hwid, which only the GetHardwareVersion callback sets,
                                // and Enum.Parse throws if the stored name is not a
                                // GenericDevicePlatformEnum member.
                                if (result.Platform == GenericDevicePlatformEnum.Undefined ||
                                    (int)result.Platform == 0x100)
                                {
                                    DeviceTypeData deviceTypeData;
                                    if (DeviceTypeTranslator != null && DeviceTypeTranslator.TryGetDataById(result.Hwid, out deviceTypeData))
                                    {
                                        result.Platform = (GenericDevicePlatformEnum)Enum.Parse(typeof(GenericDevicePlatformEnum), deviceTypeData.Platform);
                                    }
                                }
                                if ((int)result.Platform > (int)GenericDevicePlatformEnum.Cpp7) //in case of CPP8 and above, the result is CPP7
                                {
                                    result.Platform = GenericDevicePlatformEnum.Cpp7;
                                }
                                result.IsDewarpingOnClientPossible = subdevice.IsDewarpingOnClientPossible;
                                result.HasVirtualLines = subdevice.HasVirtualLines;
                                result.PanoramicMode = (GenericPanoramicMode)subdevice.PanoramicMode;
                                result.IsInForcePasswordMode = subdevice.IsInForcePasswordMode;
                                result.IsClusteredDevice = subdevice.IsClusteredDevice;
                            }
                        });

                    rcppConnectionManager.GetVideoOperationModeEncoder(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, videoOperationMode) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetVideoOperationModeEncoder success={0}", success);
                            }
                            // No stage call is recorded for this request, so its outcome does not
                            // affect SuccessfulCalls or the stage results. A failed read simply
                            // means UsesH265 is false.
                            if (success)
                            {
                                result.UsesH265 = videoOperationMode == VcsVideoOperationMode.H265Rc;
                            }
                            else
                            {
                                result.UsesH265 = false;
                            }
                        });

                    rcppConnectionManager.GetStorageMediumTypeAvailable(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, vcsStorageMedia) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetStorageMediumTypeAvailable success={0}", success);
                            }
                            result.AddStageCall("GetStorageMediumTypeAvailable", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            // HasLocalStorage is only assigned when the media object is present.
                            // Otherwise it keeps its default.
                            if (vcsStorageMedia != null)
                            {
                                result.HasLocalStorage = vcsStorageMedia.HasLocalStorage;
                            }
                        });

                    // Sends one request per video line, 1 through 4, for that line's allowed codec
                    // pairs.
                    for (var videoLine = VideoLine1; videoLine <= VideoLine4; videoLine++)
                    {
                        var videoLineTmp = videoLine;
                        rcppConnectionManager.GetCrossDependencies(
                            connectItem.Protocol,
                            connectItem.IpAddress,
                            connectItem.Password,
                            videoLine,
                            (success, numberOfStreams, codecPairs) =>
                            {
                                if (Logger.IsDebugEnabled)
                                {
                                    Logger.DebugFormat("GetCrossDependencies success={0}", success);
                                }
                                if (videoLineTmp == VideoLine1)
                                {
                                    result.AddStageCall("GetCrossDependencies" + videoLineTmp, ResultStageEnum.Codecs, success);
                                    result.AddCall(success);
                                    if (success)
                                    {
                                        result.NumberOfStreams = numberOfStreams;
                                    }
                                }
                                if (success && codecPairs != null)
                                {
                                    codecPairs.RemoveAll((RcppCodecPair a) => a.CodecStream2 == 14m); //do not support Codec2 == 14
                                    // Pairs from all four lines are collected in one list. Each
                                    // pair keeps its own VideoLine, which CopyDeviceCapabilities
                                    // later uses to group them.
                                    result.CrossDependencies.AddRange(codecPairs);
                                }
                            });
                    }

                    for (var line = VideoLine1; line <= VideoLine4; line++)
                    {
                        var videoLineTmp = line;
                        rcppConnectionManager.GetCurrentCodecs(
                            connectItem.Protocol,
                            connectItem.IpAddress,
                            connectItem.Password,
                            line,
                            (success, codecStream1, codecStream2) =>
                            {
                                if (Logger.IsDebugEnabled)
                                {
                                    Logger.DebugFormat("GetCurrentCodecs success={0}", success);
                                }
                                if (videoLineTmp == VideoLine1)
                                {
                                    result.AddStageCall("GetCurrentCodecs" + videoLineTmp, ResultStageEnum.Codecs, success);
                                    result.AddCall(success);
                                    if (success)
                                    {
                                        result.CurrentCodecs = new RcppCodecPair(videoLineTmp, codecStream1, codecStream2 == 14m ? 10u : codecStream2);
                                        result.CurrentCodecsToLine.Add(new RcppCodecPair(videoLineTmp, codecStream1, codecStream2 == 14m ? 10u : codecStream2));
                                    }
                                }
                                else
                                {
                                    if (success)
                                    {
                                        result.CurrentCodecsToLine.Add(new RcppCodecPair(videoLineTmp, codecStream1, codecStream2 == 14m ? 10u : codecStream2));
                                    }
                                }
                            });
                    }
                    rcppConnectionManager.GetPtzAvailable(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, ptzControllerAvailable) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetPtzAvailable success={0}", success);
                            }
                            result.AddStageCall("GetPtzAvailable", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            // Assigned even when the call failed, so the value then is whatever
                            // the connection manager passed in with the failure.
                            result.IsPtzControllerAvailable = ptzControllerAvailable;
                        });
                    rcppConnectionManager.GetDeviceTypeIds(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, productId, variantId, bicomId) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetDeviceTypeIds success={0}", success);
                            }
                            result.AddStageCall("GetDeviceTypeIds", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            // In device scope the ids are copied regardless of success. The
                            // decoder branch, by contrast, copies them only on success.
                            result.ProductId = productId;
                            result.VariantId = variantId;
                            result.BicomId = bicomId;
                        });

                    rcppConnectionManager.GetLocalHttpsPort(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (succes, port) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetLocalHttpsPort success={0} port={1}", succes, port);
                            }
                            result.AddStageCall("GetLocalHttpsPort", ResultStageEnum.RcppLogin, succes);
                            result.AddCall(succes);
                            // HTTPS counts as supported only for a successful reply with a
                            // positive port. For example, 443 gives true, while 0 or a failed call
                            // gives false.
                            result.SupportHttps = succes && port > 0;
                        }
                    );

                    rcppConnectionManager.GetSoftwareVersion(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, version) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetSoftwareVersion success={0}", success);
                            }
                            result.AddStageCall("GetSoftwareVersion", ResultStageEnum.RcppLogin, success);
                            result.AddCall(success);
                            // A failed read leaves SoftwareVersion null rather than keeping an
                            // earlier value.
                            result.SoftwareVersion = success ? version : null;
                        });

                    rcppConnectionManager.GetVideoJetConnectIpAddress(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, vjcIpAddress) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetVideoJetConnectIpAddress success={0}", success);
                            }
                            // Not recorded as a stage call, so a failure here only clears the
                            // address.
                            result.VideoJetConnectIpAddress = success ? vjcIpAddress : null;
                        });

                    rcppConnectionManager.GetDeviceId(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, deviceId) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetDeviceId success={0}", success);
                            }
                            // Guid.Empty marks a device id that could not be read.
                            result.DeviceId = success ? deviceId : Guid.Empty;
                        });
                }
                else
                {
                    // Outside device scope HTTPS support is assumed without asking the device.
                    result.SupportHttps = true;
                    rcppConnectionManager.GetCtn(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, ctn) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetCtn success={0} ctn={1}", success, ctn);
                            }
                            // in case of error set default value, because in case of decoder, CTN is used in order to identify device type
                            // and it is not a security issue
                            result.Ctn = success ? ctn : DefaultDecoderCtn;
                        });

                    // Unlike device scope, this branch records no stage calls or call results for
                    // either request.
                    rcppConnectionManager.GetDeviceTypeIds(connectItem.Protocol, connectItem.IpAddress, connectItem.Password,
                        (success, productId, variantId, bicomId) =>
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("GetDeviceTypeIds success={0}", success);
                            }
                            if (success)
                            {
                                result.ProductId = productId;
                                result.VariantId = variantId;
                                result.BicomId = bicomId;
                            }
                        });
                }
                Logger.DebugFormat("ip: {0}", connectItem.IpAddress);
                count++;
            }
            // Reached only when ipAddresses is empty. No request was registered, so the method
            // returns and the callback is never invoked.
            if (count == 0)
            {
                return;
            }

            // FirstCallback reads the records that the request callbacks fill in. It is handed to
            // Execute only after every request for every device has been registered.
            rcppConnectionManager.Execute(() =>
            {
                FirstCallback(results, callback);
            });
        }

        #region Private Methods

        /// <summary>
        /// Applies the volume rule by hardware id: ids 3 and 19 support volume only with at least
        /// one audio input, and 108 always does. For example, Hwid 19 with NumberOfAudioIn 0 gives
        /// false, and a later reply with 2 inputs turns it true. Any other id leaves the flag
        /// unchanged.
        /// </summary>
        private static void UpdateSupportVolumeSettings(RcppDeviceCapabilities result)
        {
            switch (result.Hwid)
            {
                case 3:
                case 19:
                    result.SupportVolumeSetting = result.NumberOfAudioIn > 0;
                    break;
                case 108:
                    result.SupportVolumeSetting = true;
                    break;
            }
        }

        /// <summary>
        /// Parses DeviceFamily as a ChipSet name and maps it to a family. DM365, DM368 and TI814X
        /// map to Cpp4, SOC521 to Cpp5, SOC505 to Cpp6 and SOC670 to Cpp7. Any other member throws
        /// InvalidOperationException, and a non-member name already throws in Enum.Parse.
        /// </summary>
        private static GenericDeviceFamilyEnum ConvertChipSetToFamily(DeviceTypeData data)
        {
            var chipSet = (ChipSet)Enum.Parse(typeof(ChipSet), data.DeviceFamily);
            switch (chipSet)
            {
                case ChipSet.ChipSetDm365:
                case ChipSet.ChipSetDm368:
                case ChipSet.ChipSetTi814X:
                    return GenericDeviceFamilyEnum.Cpp4;
                case ChipSet.ChipSetSoc521:
                    return GenericDeviceFamilyEnum.Cpp5;
                case ChipSet.ChipSetSoc505:
                    return GenericDeviceFamilyEnum.Cpp6;
                case ChipSet.ChipSetSoc670:
                    return GenericDeviceFamilyEnum.Cpp7;
                default:
                    throw new InvalidOperationException("unknown chipset " + chipSet);
            }
        }

        /// <summary>
        /// Final step of a read. In decoder scope it first fetches the layout list for each video
        /// output and only then hands the results to the caller. In every other scope it passes
        /// them on directly.
        /// </summary>
        private void FirstCallback(List<RcppDeviceCapabilities> results, Action<List<RcppDeviceCapabilities>> callback)
        {
            if (ReadingScope == ReadingScope.Decoder)
            {
                var count = 0;
                foreach (var capabilities in results)
                {
                    if (capabilities.NumberOfVideoOut > 0)
                    {
                        // Output channels are numbered from 1 to NumberOfVideoOut. For example, a
                        // decoder with 2 outputs sends requests for channels 1 and 2 and fills
                        // SupportedLayouts[1] and SupportedLayouts[2].
                        for (var channel = 1; channel <= capabilities.NumberOfVideoOut; channel++)
                        {
                            var channel1 = channel;
                            var capabilities1 = capabilities;
                            rcppConnectionManager.GetDecoderLayoutList(
                                capabilities.Protocol, capabilities.IpAddress, capabilities.Password,
                                channel, (success, layout) =>
                                {
                                    // A failed request still leaves an entry for the channel,
                                    // holding only DefaultDecoderLayoutCode. As a result,
                                    // CopyDeviceCapabilities produces one array per output.
                                    capabilities1.SupportedLayouts[channel1] = success ? layout.Layouts : new[] { DefaultDecoderLayoutCode };
                                });
                        }
                        // Counts devices that had at least one output, not the number of layout
                        // requests sent.
                        count++;
                    }
                }

                // When layout requests were sent, a second Execute defers the caller's callback
                // until after them. When none were sent, the callback runs at once on the current
                // thread.
                if (count > 0)
                {
                    rcppConnectionManager.Execute(() => callback(results));
                    return;
                }
                callback(results);
                return;
            }
            callback(results);
        }

        #endregion Private Methods

        #region ICapabilitiesReader

        GenericCapabilities ICapabilitiesReader.RetrieveDeviceData(ConnectionArg connectionArg)
        {
            // Returns null when no entry for the requested IP address survives the mapping, for
            // example when the device's Hwid stayed 0 or it had neither a decoder nor an encoder
            // result.
            return CopyDeviceCapabilities(RetrieveData(connectionArg)).TryGetValue(connectionArg.IpAddress, out var ret) ? ret : null;
        }

        Dictionary<string, GenericCapabilities> ICapabilitiesReader.RetrieveDeviceData(ConnectionArg[] ipAddress)
        {
            return CopyDeviceCapabilities(RetrieveData(ipAddress));
        }

        /// <summary>
        /// Maps the outcome to a RetrieveResult. A mapped device gives Success with the first
        /// entry. No mapped device, but at least one successful call, gives
        /// DeviceAuthenticationFailed. Nothing successful at all gives NoMatch, and in both failure
        /// cases the capabilities are null.
        /// </summary>
        void ICapabilitiesReader.RetrieveDeviceDataAsynchronously(ConnectionArg connectionArg, Action<RetrieveResult, GenericCapabilities> callback)
        {
            RetrieveDataAsynchronously(connectionArg, rcppDeviceCapabilities =>
            {
                var results = CopyDeviceCapabilities(rcppDeviceCapabilities);
                if (results.Count > 0)
                {
                    callback(RetrieveResult.Success, results.First().Value);
                }
                else if (rcppDeviceCapabilities.Any(cap => cap.SuccessfulCalls > 0))
                {
                    callback(RetrieveResult.DeviceAuthenticationFailed, null);
                }
                else
                {
                    callback(RetrieveResult.NoMatch, null);
                }
            });
        }

        /// <summary>
        /// Wraps the callback API in a Task. Whichever comes first, cancellation or the callback,
        /// completes the task, and the Try methods make the later one a no-op.
        /// </summary>
        public Task<Tuple<RetrieveResult, GenericCapabilities>> RetrieveDeviceCapabilitiesAsync(ConnectionArg connectionArg, CancellationToken cancellationToken)
        {
            var taskCompletionSource = new TaskCompletionSource<Tuple<RetrieveResult, GenericCapabilities>>();
            cancellationToken.Register(() => taskCompletionSource.TrySetCanceled());
            ((ICapabilitiesReader)this).RetrieveDeviceDataAsynchronously(connectionArg,
                (retrieveResult, genericCapabilities) => taskCompletionSource.TrySetResult(new Tuple<RetrieveResult, GenericCapabilities>(retrieveResult, genericCapabilities)));
            return taskCompletionSource.Task;
        }
        #endregion ICapabilities

        #region Generic Capabilities mapping

        /// <summary>
        /// Builds one GenericCapabilities per usable device, keyed by IpAddress. Devices without a
        /// decoder or encoder call result, or with Hwid 0, are skipped. Two records with the same
        /// IpAddress make Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, GenericCapabilities> CopyDeviceCapabilities(List<RcppDeviceCapabilities> rcppDeviceCapabilities)
        {
            var result = new Dictionary<string, GenericCapabilities>();
            foreach (var capability in rcppDeviceCapabilities)
            {
                if (!(capability.DecoderCallResult || capability.EncoderCallResult))
                {
                    continue;
                }
                if (capability.Hwid == 0) //we need full information about device
                {
                    continue;
                }
                var genericCapabilities = new GenericCapabilities
                {
                    OnlyHardwareIdAvailable = !(capability.DecoderCallResult || capability.EncoderCallResult),
                    HardwareId = capability.Hwid,
                    HasDecoderCapabilities = capability.DecoderCallResult,
                    HasEncoderCapabilities = capability.EncoderCallResult
                };

                if (capability.DecoderCallResult || capability.EncoderCallResult)
                {
                    genericCapabilities.NumberOfAlarmInputs = capability.NumberOfInputs;
                    genericCapabilities.NumberOfRelays = capability.NumberOfRelays;
                    genericCapabilities.NumberOfVideoInputs = capability.NumberOfVideoIn;
                    genericCapabilities.NumberOfVideoOutputs = capability.NumberOfVideoOut;
                    genericCapabilities.NumberOfAudioInputs = capability.NumberOfAudioIn;
                    genericCapabilities.NumberOfAudioOutputs = capability.NumberOfAudioOut;
                    genericCapabilities.NumberOfSerialPorts = capability.NumberOfSerialPorts;
                    genericCapabilities.NumberOfStreams = capability.NumberOfStreams;

                    genericCapabilities.IsDome = capability.IsPtzCamera;
                    genericCapabilities.IsDewarpingOnClientPossible = capability.IsDewarpingOnClientPossible;
                    genericCapabilities.HasVirtualLines = capability.HasVirtualLines;
                    genericCapabilities.PanoramicMode = capability.PanoramicMode;
                    genericCapabilities.SupportUDPEncryption = capability.SupportUDPEncryption;
                    genericCapabilities.IsBilinxDomeProtocol = capability.IsPtzControllerAvailable;
                    genericCapabilities.VsdkDeviceType = string.Empty;
                    genericCapabilities.VrmDeviceType = string.Empty;
                    genericCapabilities.Ctn = capability.Ctn;
                    genericCapabilities.Platform = capability.Platform;
                    // Turns the channel-keyed layout dictionary into an array ordered by channel
                    // number, so index 0 holds channel 1.
                    genericCapabilities.SupportedLayouts = capability.SupportedLayouts.OrderBy(a => a.Key).Select(a => a.Value).ToArray();
                    // Every mapped device is given this fixed ProgId string.
                    genericCapabilities.ProgId = "GCA.VIP.DeviceProxy";
                    genericCapabilities.RecordingCapability = capability.RecordingCapability;
                    genericCapabilities.HasLocalStorage = capability.HasLocalStorage;
                    genericCapabilities.VariantId = capability.VariantId;
                    genericCapabilities.ProductId = capability.ProductId;
                    genericCapabilities.BicomId = capability.BicomId;
                    genericCapabilities.SupportsHttps = capability.SupportHttps;
                    genericCapabilities.SupportsVolumeSetting = capability.SupportVolumeSetting;
                    genericCapabilities.SofwareVersion = capability.SoftwareVersion;
                    genericCapabilities.UsesH265 = capability.UsesH265;
                    genericCapabilities.DoNotNeedCodecs = false;
                    genericCapabilities.IsInForcePasswordMode = capability.IsInForcePasswordMode;
                    genericCapabilities.VideoJetConnectIpAddress = capability.VideoJetConnectIpAddress?.ToString();
                    genericCapabilities.IsClusteredDevice = capability.IsClusteredDevice;
                    genericCapabilities.DeviceId = capability.DeviceId;
                    // Devices whose codec calls succeeded take their codecs from the device.
                    // Otherwise, Cpp3p5 and Cpp4 platforms fall back to factory defaults, and any
                    // other platform gets no codec data.
                    if (capability.CodecsCallResult) //Decoder + Encoder
                    {
                        // A device reporting fewer than two streams is treated as Cpp4 whatever
                        // family was derived. For example, NumberOfStreams 1 gives Cpp4, while 2
                        // keeps capability.DeviceFamily.
                        genericCapabilities.DeviceFamily = capability.NumberOfStreams < 2 ? GenericDeviceFamilyEnum.Cpp4 : capability.DeviceFamily;

                        if (capability.CurrentCodecs != null)
                        {
                            genericCapabilities.Codec1 = capability.CurrentCodecs.CodecStream1;
                            genericCapabilities.Codec2 = capability.CurrentCodecs.CodecStream2;
                        }
                        if (capability.CurrentCodecsToLine != null)
                        {
                            // Clears any existing entries, then fills the table. If a line appears
                            // more than once, the last entry wins.
                            genericCapabilities.CodecToLines.Clear();
                            foreach (var item in capability.CurrentCodecsToLine)
                            {
                                if (!genericCapabilities.CodecToLines.ContainsKey(item.VideoLine))
                                {
                                    genericCapabilities.CodecToLines.Add(item.VideoLine, new CodecPair(item.CodecStream1, item.CodecStream2));
                                }
                                else
                                {
                                    genericCapabilities.CodecToLines[item.VideoLine] = new CodecPair(item.CodecStream1, item.CodecStream2);
                                }
                            }
                        }
                        var crossDependencies = capability.CrossDependencies.GroupBy(item => item.VideoLine)
                            .ToDictionary(item => item.Key, item => item.OrderBy(a => a).ToList());
                        if (crossDependencies.ContainsKey(VideoLine1))
                        {
                            foreach (var currentCodec in crossDependencies[VideoLine1])
                            {
                                genericCapabilities.CodecPairs.Add(new CodecPair(currentCodec.CodecStream1, currentCodec.CodecStream2));
                            }
                            foreach (var line in crossDependencies.Keys)
                            {
                                genericCapabilities.CodecPairsToLines.Add(line, new List<CodecPair>());
                                foreach (var codecPair in crossDependencies[line])
                                {
                                    genericCapabilities.CodecPairsToLines[line].Add(new CodecPair(codecPair.CodecStream1, codecPair.CodecStream2));
                                }
                            }
                            genericCapabilities.CodecsAvailable = capability.CurrentCodecs != null && genericCapabilities.CodecPairs.Count > 0;
                        }
                        else
                        {
                            genericCapabilities.CodecsAvailable = false;
                            Logger.ErrorFormat(
                                "Encoder capabilities for device with ip '{0}' did not return any codecs for line 1.", capability.IpAddress);
                        }
                    }
                    else if (capability.Platform == GenericDevicePlatformEnum.Cpp3p5 || capability.Platform == GenericDevicePlatformEnum.Cpp4) //Decoder + Encoder
                    {
                        genericCapabilities.CodecsAvailable = true; // there is no codecs API for this type, although, it is hard coded H264Mp codec
                        if (capability.DeviceFamily == GenericDeviceFamilyEnum.Unknown)
                        {
                            // With an unknown family, a Cpp4 platform is reported as family Cpp5
                            // and a Cpp3p5 platform as family Cpp4.
                            genericCapabilities.DeviceFamily = capability.Platform == GenericDevicePlatformEnum.Cpp4 ? GenericDeviceFamilyEnum.Cpp5 : GenericDeviceFamilyEnum.Cpp4;
                        }
                        else
                        {
                            genericCapabilities.DeviceFamily = capability.DeviceFamily;
                        }
                        SetCodecsAndStreamsForCpp5EncEncoder(capability, genericCapabilities);

                    }
                    else //Decoder only both no codecs and no codec pairs API; no fallback logic needed
                    {
                        // Platforms outside Cpp3p5/Cpp4 whose codec calls did not all succeed get
                        // family Cpp4 and leave the codec fields at their defaults.
                        genericCapabilities.DeviceFamily = GenericDeviceFamilyEnum.Cpp4;
                    }
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("RcppDeviceCapabilities: {0}", capability.DebugInfo);
                        Logger.DebugFormat("GenericDeviceCapabilities: {0}", genericCapabilities.DebugInfo());
                    }
                }
                result.Add(capability.IpAddress, genericCapabilities);
            }
            return result;
        }

        /// <summary>
        /// Fills streams and codecs from VcsDeviceFactory defaults for the device's hardware id,
        /// audio presence and variant. When the exact variant is unknown, it retries with the
        /// variant the factory offers for that hardware and audio combination.
        /// </summary>
        private static void SetCodecsAndStreamsForCpp5EncEncoder(RcppDeviceCapabilities capabilities, GenericCapabilities result)
        {
            var deviceDescriptor = new DeviceDescriptor(capabilities.Hwid, capabilities.NumberOfAudioIn > 0, capabilities.VariantId);
            var isKnownType = VcsDeviceFactory.Instance.IsKnownType(deviceDescriptor.HardwareType, deviceDescriptor.HasAudio, deviceDescriptor.VariantId);
            // When the factory supplies a substitute variant, the descriptor is rebuilt with it
            // and treated as known. Without a substitute, the hard-coded single-stream fallback
            // below is used.
            if (!isKnownType && VcsDeviceFactory.Instance.GetVariantId(deviceDescriptor.HardwareType, deviceDescriptor.HasAudio, out var variantIdHack))
            {
                deviceDescriptor = new DeviceDescriptor(capabilities.Hwid, capabilities.NumberOfAudioIn > 0, variantIdHack);
                isKnownType = true;
            }

            if (isKnownType)
            {
                var vcsDeviceConfiguration = VcsDeviceFactory.Instance.GetDefaultVcsEncoderConfiguration(deviceDescriptor);
                // The factory's stream count is used only when the device reported 0. Otherwise
                // the count already copied from the device is kept.
                if (capabilities.NumberOfStreams == 0 && vcsDeviceConfiguration.NumberOfStreams > 0)
                {
                    result.NumberOfStreams = vcsDeviceConfiguration.NumberOfStreams;
                }

                var defaultCodecPairs = VcsDeviceFactory.Instance.GetDefaultCodecPairs(deviceDescriptor.HardwareType, deviceDescriptor.HasAudio,
                    deviceDescriptor.VariantId);
                // A null default list is treated as empty, which leads to the single H264Mp pair
                // below.
                var codecPairsList = defaultCodecPairs != null ? defaultCodecPairs.ToList() : new List<CodecPair>();
                if (codecPairsList.Count > 0)
                {
                    foreach (var codecPair in codecPairsList)
                    {
                        result.CodecPairs.Add(codecPair);
                    }

                    // Both current codecs are always H264Mp on this path, even when the default
                    // pairs list other codecs.
                    result.Codec1 = H264Mp;
                    result.Codec2 = H264Mp;
                }
                else
                {
                    result.Codec1 = H264Mp;
                    result.Codec2 = H264Mp;
                    result.CodecPairs.Add(new CodecPair(result.Codec1, result.Codec2));
                }
            }
            else
            {
                // For an unrecognised device type, one stream and a single H264Mp pair are
                // assumed, overriding the reported stream count.
                result.NumberOfStreams = 1;

                result.Codec1 = H264Mp;
                result.Codec2 = H264Mp;
                result.CodecPairs.Add(new CodecPair(result.Codec1, result.Codec2));
            }
        }

        #endregion Generic Capabilities mapping
    }
}
