namespace Ixdalin.Cctv.DeviceApi
{
    using System;

    using Ixdalin.Utilities;

    /// <summary>
    /// Object displayable on monitors. Displayable on Monitor, Demo Container and Workstation
    /// </summary>
    /// <example>
    /// Implementation of the interface may use mock, database or video easy sdk.
    /// <code>
    /// var displayableArray = new System.Collections.ArrayList();
    /// IDisplayable cam = CameraFactory.GetCamera(camGlobalID);
    /// displayableArray.Add(cam);
    /// </code>
    /// </example>
    public interface IDisplayable
    {
        /// <summary>
        /// Instance identifier
        /// </summary>
        InstanceId InstanceId { get; }
    }
}
