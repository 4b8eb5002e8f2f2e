using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Internal interface for object oriented access to device configuration
    /// </summary>
    public interface IDeviceConfigurationService
    {
        /// <summary>
        /// Gets the recorder for the specified camera.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>IRecorder.</returns>
        IRecorder GetRecorder(ICamera camera);

        /// <summary>
        /// Gets all recorders for the specified camera.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>IEnumerable&lt;IRecorder&gt;.</returns>
        IEnumerable<IRecorder> GetRecorders(ICamera camera);

        /// <summary>
        /// Gets the recorder for the specified microphone.
        /// </summary>
        /// <param name="microphone">The microphone.</param>
        /// <returns>IRecorder.</returns>
        IRecorder GetRecorder(IMicrophone microphone);

        /// <summary>
        /// Gets the encoder stream configuration.
        /// </summary>
        /// <value>
        /// The encoder stream configuration.
        /// </value>
        IEncoderStreamConfiguration EncoderStreamConfiguration { get; }

        /// <summary>
        /// Gets the microphone of the specified camera.<br /><br />
        /// If no active microphone is assigned to the camera, this returns null.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>IMicrophone.</returns>
        IMicrophone GetMicrophone(ICamera camera);

        /// <summary>
        /// Gets the microphone of the specified camera filtered by desired transport protocol.<br /><br />
        /// If no active microphone is assigned to the camera, this returns null.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="streamingProtocol">The communication protocol to use for transport.</param>
        /// <returns>IMicrophone.</returns>
        IMicrophone GetMicrophone(ICamera camera, StreamingProtocol streamingProtocol);

        /// <summary>
        /// Gets the speaker of the specified camera.<br /><br />
        /// If no active speaker is assigned to the camera, this returns null.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>ISpeaker.</returns>
        ISpeaker GetSpeaker(ICamera camera);

        /// <summary>
        /// Gets the speaker of the specified camera filtered by desired transport protocol.<br/><br/>
        /// If no active speaker is assigned to the camera, this returns null. 
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="streamingProtocol">The communication protocol to use for transport.</param>
        /// <returns>ISpeaker.</returns>
        ISpeaker GetSpeaker(ICamera camera, StreamingProtocol streamingProtocol);

        /// <summary>
        /// Gets all storages connected to the specified recorder.
        /// </summary>
        /// <param name="rec">The recorder.</param>
        /// <returns>Storage.</returns>
        IEnumerable<IStorage> GetStorages(IRecorder rec);

        /// <summary>
        /// Gets all encoders of the specified recorder. Only IP video encoders are considered, not ISDN or analog encoders.
        /// </summary>
        /// <param name="rec">The recorder.</param>
        /// <returns>IEnumerable&lt;IEncoder&gt;.</returns>
        IEnumerable<IEncoder> GetEncoder(IRecorder rec);

        /// <summary>Gets the recorder of the specified camera that should be used for retrieving playback streams for the specified <see cref="BvipPlaybackMode" />.</summary>
        /// <returns>IRecorder</returns>
        IRecorder GetRecorder(ICamera camera, BvipPlaybackMode accessMode);

        /// <summary>
        /// Gets the recorder of the specified camera that should be used for retrieving playback streams for the specified <see cref="BvipPlaybackMode" />.
        ///  This overload also supports the failover check when Playback with secondary recorder failover is enabled.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="accessMode">The access mode.</param>
        /// <param name="permissionGroupId">The permission group to use to grant access on behalve on the logged in user.</param>
        /// <returns>IRecorder</returns>
        IRecorder GetRecorder(ICamera camera, BvipPlaybackMode accessMode, Guid permissionGroupId);

        /// <summary>
        /// Returns whether a recorder is configured for the specified <see cref="BvipPlaybackMode" />. The accessMode may not be "Encoder" or "EncoderSecondary" or "Anr"
        /// </summary>
        /// <returns>if a recorder is configured for the specified <see cref="BvipPlaybackMode" />, else false.</returns>
        bool HasRecorder(ICamera camera, BvipPlaybackMode accessMode);
    }
}
