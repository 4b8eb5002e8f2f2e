using System;
using System.Collections.Generic;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Cctv.VideoApi.Device;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.Scan.VidosScan {
    /// <summary>
    ///   Interface for <see cref="VidosCreator"/>.
    /// </summary>
    public interface IVidosCreator {
        /// <summary>
        /// Validates the given network address with respect to the rules for a VidosNvr.
        /// </summary>
        /// <param name="networkAddress">the address to check</param>
        /// <returns>an enumeration of issues. An empty enumeration signals, hat no issues were found.</returns>
        IEnumerable<ValidationIssue> ValidateVidosNvr(string networkAddress);

        /// <summary>
        /// Re/Starts an investigation using the ip address.
        /// </summary>
        /// <param name="networkAddress">The vidos nvr address.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="vidosScanMode">The vidos scan mode.</param>
        /// <param name="callback">Method which gets called when creator is done.</param>
        /// <returns>True if attempt to start was possible, False otherwise.</returns>
        bool RunInvestigation(string networkAddress,
                              string userName,
                              string password,
                              VidosScanMode vidosScanMode,
                              EventHandler<VidosNvrEventArgs> callback);

        /// <summary>
        ///   Cancels if already an investigation running.
        /// </summary>
        void CancelInvestigation();

        /// <summary>
        ///   Create a VIDOS NVR object.
        /// </summary>
        /// <param name="dto"> The VidosNvrDTO to use to create a device. </param>
        VidosNvrDataObject CreateVidosNvrDataObject(VidosNvrDTO dto);

        /// <summary>
        ///   Create a VIDOS NVR encoder object.
        /// </summary>
        /// <param name="deviceData">The deviceData to use to create a device. </param>
        EncoderDeviceDataObject CreateVidosNvrEncoder(IDeviceData deviceData);
    }
}
