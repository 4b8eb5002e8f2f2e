/*
 * Builds, for each camera of the job's encoder, the list of base operation modes for its video
 * stream settings and queues one call per video input to set them on the device. The calls go into
 * the shared RCP session. Encoders with major firmware version 7 or later also get a secure
 * multicast call first. The mode list is stored in the job's OperationModesPerCamera map so later
 * steps of the same job can read it. Execute uses only the job, session and factory; the writing
 * flag and the required-call collection are not touched.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using log4net;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using ObjectRepository.Vms.Recording;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Commands
{
    /// <summary>
    /// Command to set base operation mode parameters.
    /// </summary>
    internal class VcsBaseOperationModeSetter : IConfiguratorCommand
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsBaseOperationModeSetter));

        /// <summary>
        /// Executes the specified configuration job.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="isWritingSession">Indicates whether this is a writing or a create session.</param>
        /// <param name="requiredCalls">The required calls to be performed.</param>
        public void Execute(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, bool isWritingSession, ICollection<ISequencerCall> requiredCalls)
        {
            SetBaseOperationMode(configurationJob, rcpSession, rcpCallFactory);
        }

        #region BaseOperationMode

        /// <summary>
        /// Sets the base operation mode.
        /// </summary>
        private static void SetBaseOperationMode(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory)
        {
            bool imageRotation = configurationJob.Encoder.ImageRotated;
            VcsEncoderFirmwareVersion.Version encoderVersion = configurationJob.Encoder.FirmwareVersion;
            // A null MajorVersion fails the first test, so encoders with unknown firmware get no
            // secure multicast call; version 7.x and higher get it.
            if (encoderVersion.MajorVersion != null && encoderVersion.MajorVersion >= 7)
            {
                ISequencerCall verifyCall = rcpCallFactory.CreateSetSecureMulticast(configurationJob.Encoder.SecuredMulticast);
                // Only this call is flagged non-fatal; the per-camera calls below keep whatever
                // flag the factory gives them.
                verifyCall.CallParameters.IsFatal = false;
                rcpSession.Add(verifyCall);
            }

            // The image rotation flag read above is per encoder, so every camera of the encoder
            // gets the same rotation bit.
            foreach (IVcsCameraData cameraData in configurationJob.Encoder.Cameras)
            {
                try
                {
                    int channelNumber = cameraData.VideoInputNumber;

                    List<VcsBaseOperationMode> baseOperationModes = new List<VcsBaseOperationMode>();
                    // Stream settings are numbered from 1 to NumberOfVideoStreamSettings
                    // inclusive, so list position 0 holds setting 1. With zero settings the list
                    // stays empty, but the set call is still queued with it.
                    for (int operationModeIndex = 1; operationModeIndex <= cameraData.NumberOfVideoStreamSettings; operationModeIndex++)
                    {
                        IVideoStream videoStream = cameraData.VideoStreamSettings(operationModeIndex);

                        // Several profiles share one mode: ExtendedBaseline and Pal both become
                        // AvcRstp, and Main and MainMultipart both become AvcRstpArc.
                        switch (videoStream.Profile)
                        {
                            case VcsVideoCodecProfileNew.Baseline:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcLive, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.ExtendedBaseline:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcRstp, imageRotation));
                                break;
                            case VcsVideoCodecProfileNew.Pal:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcRstp, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.Main:
                            case VcsVideoCodecProfileNew.MainMultipart:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcRstpArc, imageRotation));
                                break;
                            case VcsVideoCodecProfileNew.Mpeg4_ArcReduced:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcRstp3Retrans, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.Bidirectional_Reduced:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcArc, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.Mpeg4_Retrans:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.Mpeg4Retrans, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.MainReduced:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcHttpRetrans, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.Bidirectional_Retrans:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.AvcStandard3Retrans, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.Mpeg4_DualHTTP:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.MpegDualHttp, imageRotation));

                                break;
                            case VcsVideoCodecProfileNew.MainDualData:
                                baseOperationModes.Add(MapWithImageRotation(VcsBaseOperationMode.MainDualData, imageRotation));

                                break;
                            default:
                                // Any profile not listed above is cast straight to a mode by its
                                // numeric value. This only gives a meaningful mode where both
                                // enums share that value.
                                baseOperationModes.Add(MapWithImageRotation((VcsBaseOperationMode)videoStream.Profile, imageRotation));
                                break;
                        }
                    }

                    // The channel is the camera's VideoInputNumber, so each video input gets one
                    // call that carries all of its modes in stream-setting order.
                    ISequencerCall setCoderBaseOperationModeCall = rcpCallFactory.CreateSetCoderBaseOperationMode(channelNumber, baseOperationModes);

                    rcpSession.Add(setCoderBaseOperationModeCall);

                    // Only register the operation modes if none are registered for this camera yet.
                    if (!configurationJob.OperationModesPerCamera.ContainsKey(cameraData))
                    {
                        // The first list stored for a camera wins. If this runs again for the same
                        // camera in the same job, the stored list is not replaced, even when the
                        // newly queued modes differ.
                        configurationJob.OperationModesPerCamera.Add(cameraData, baseOperationModes);
                    }
                }
                catch (Exception exception)
                {
                    // An exception for one camera is logged at debug level and the loop moves on
                    // to the next camera. If it happens before the session Add, that camera gets
                    // no set call and no stored modes.
                    Logger.Debug("Skipping encoder inputs.", exception);
                }
            }
        }

        /// <summary>
        /// ORs bit 24 into the mode value when the image is rotated, and leaves the value unchanged
        /// otherwise. For example, a mode value of 5 with rotation becomes 0x1000005; without
        /// rotation it stays 5.
        /// </summary>
        private static VcsBaseOperationMode MapWithImageRotation(VcsBaseOperationMode operationMode, bool imageRotation) => (VcsBaseOperationMode)((uint)operationMode | (imageRotation ? 0x100_0000UL : 0UL));

        #endregion
    }
}
