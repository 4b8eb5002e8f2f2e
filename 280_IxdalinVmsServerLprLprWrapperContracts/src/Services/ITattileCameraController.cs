using System;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Models;

namespace Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Services
{
    /// <summary>
    /// Connects licence plate reader cameras and reads what they report about themselves.
    /// </summary>
    public interface ITattileCameraController
    {
        /// <summary>
        /// Connects the camera at networkAddress (ip:port); returns the id the camera is known by from now on, or
        /// Guid.Empty when the connection failed.
        /// </summary>
        Task<Guid> ConnectDeviceAsync(string networkAddress, string username, string password);

        /// <summary>The data of a connected camera; null when the camera is unknown.</summary>
        Task<LprDeviceData> GetDeviceCapabilitiesAsync(Guid lprDeviceId);
    }
}
