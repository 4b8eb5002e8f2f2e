using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using System;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    /// <summary>
    /// This interface provides Rcp operations to set the data of cameras. 
    /// </summary>
    public interface IDeviceDataSetter
    {
        #region Methods

        /// <summary>
        /// This method sends the Rcp request (set request).
        /// </summary>
        /// <param name="connectingData">Connecting data used to connect the camera with camera object and input number.</param>
        /// <param name="data">Data to be sent to the camera to modify it's data (setting reference image).</param>
        /// <param name="clientData">State of the object, set by the caller</param>
        void SetDataAsynchronously(CameraConnectingData connectingData, object data, object clientData);

        #endregion
        #region Events

        /// <summary>
        /// Is fired whenever a setDataAsynchronously() has succeeded.
        /// </summary>
        event EventHandler<AsyncOpEventArgs> SetDataSucceeded;

        /// <summary>
        /// Is fired whenever a setDataAsynchronously() has failed.
        /// </summary>
        event EventHandler<ErrorEventArgs> SetDataFailed;

        #endregion
    }
}
