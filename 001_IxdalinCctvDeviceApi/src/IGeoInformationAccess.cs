using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Allows methods for geo functionality
    /// </summary>
    public interface IGeoInformationAccess
    {
        #region Camera geo information CRUD

        /// <summary>
        /// Returns all available camera geo information from specified server
        /// </summary>
        /// <param name="serverId">Specifies the requested server</param>
        /// <returns>All available camera geo information from specified server</returns>
        IEnumerable<ICameraGeoInformation> GetAllCameraGeoInformation(Guid serverId);

        /// <summary>
        /// Creates a new <see cref="ICameraGeoInformation"/>
        /// </summary>
        /// <param name="device">Device to put geo information in</param>
        /// <returns>New camera geo information</returns>
        ICameraGeoInformation CreateNewCameraGeoInformation(IDeviceDataObject device);

        /// <summary>
        /// Creates a new <see cref="ICameraGeoInformation"/> from specified specified values
        /// </summary>
        /// <param name="device">Device to put value to</param>
        /// <param name="latitude">Latitude of device</param>
        /// <param name="longitude">Longitude of device</param>
        /// <param name="altitude">Altitude of device</param>
        /// <param name="azimuth">Azimuth of device</param>
        /// <param name="domeAzimuth">Dome azimuth of device</param>
        /// <param name="viewAngle">ViewAngle of device</param>
        /// <param name="viewLength">ViewLength of device</param>
        /// <returns>New camera geo information with specified configuration</returns>
        ICameraGeoInformation CreateNewCameraGeoInformation(IDeviceDataObject device, double latitude, double longitude,
                                                            double altitude, double azimuth, double domeAzimuth, double viewAngle, double viewLength);

        /// <summary>
        /// Removes camera geo information from server
        /// </summary>
        /// <param name="cameraGeoInformation">Camera geo information to remove</param>
        void RemoveCameraGeoInformation(ICameraGeoInformation cameraGeoInformation);
        #endregion

        #region MapViewport CRUD

        /// <summary>
        /// Returns all available map viewports from specified server
        /// </summary>
        /// <param name="serverId">Specifies the requested server</param>
        /// <returns>All available map viewports from specified server</returns>
        IEnumerable<IMapViewport> GetAllMapViewports(Guid serverId);

        /// <summary>
        /// Removes Map Viewport from server
        /// </summary>
        /// <param name="mapViewportToRemove">Map Viewport to remove</param>
        void RemoveMapViewport(IMapViewport mapViewportToRemove);
        #endregion

        #region Submap CRUD

        /// <summary>
        /// Returns all available submaps from specified server
        /// </summary>
        /// <param name="serverId">Specifies the requested server</param>
        /// <returns>All available submaps from specified server</returns>
        IEnumerable<ISubMap> GetAllSubMaps(Guid serverId);

        /// <summary>
        /// Removes Submap from server
        /// </summary>
        /// <param name="subMapToRemove">Submap to remove</param>
        void RemoveSubMap(ISubMap subMapToRemove);
        #endregion

        #region MapConfiguration CRUD

        /// <summary>
        /// Returns the available map configuration for the specified server
        /// </summary>
        /// <param name="serverId">Specifies the requested server</param>
        /// <returns>The available map configurations for the specified server</returns>
        IMapConfiguration GetMapConfiguration(Guid serverId);

        #endregion
    }
}
