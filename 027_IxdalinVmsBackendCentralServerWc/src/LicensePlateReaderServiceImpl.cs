/*
 * Answers license plate reader device queries as a service contract and reports its own version.
 * Each service instance takes the camera controller from LicensePlateReaderServiceHost's static
 * property when it is constructed. GetDeviceDataAsync validates the address, connects through that
 * controller, then reads the device capabilities. It maps the capabilities into the contract type,
 * converting connection states through a private switch.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Ixdalin.Net;
using Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.LicensePlateReader;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Models;
using VersionInformation = Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.LicensePlateReaderService
{
    public class LicensePlateReaderServiceImpl : ILicensePlateReaderService, IVersion
    {
        private readonly ITattileCameraController tattileCameraController;
        private const string NetworkAddressFormatException = "Wrong network address format. Please provide network address in format ip:port";
        private const string HostNullServiceException = "Host provides null service";

        /// <summary>
        /// Throws when no host has set the controller yet, so the service cannot be created before
        /// LicensePlateReaderServiceHost has run its constructor.
        /// </summary>
        public LicensePlateReaderServiceImpl ()
        {
            tattileCameraController = LicensePlateReaderServiceHost.TattileCameraController;
            if ( tattileCameraController == null )
            {
                throw new InvalidOperationException( HostNullServiceException );
            }
        }

        public Version GetVersion()
        {
            return VersionInformation.ServiceVersions.LicensePlateReaderCurrentVersion;
        }

        public async Task<LicensePlateReaderData> GetDeviceDataAsync(string networkAddress, string username, string password, TimeSpan operationTimeout)
        {
            FullNetworkAddress networkAddressInternal;

            // Both a failed parse and a parsed port below zero are reported to the caller as an
            // InvalidArgumentFault naming networkAddress.
            if( !FullNetworkAddress.TryParse( networkAddress, -1, out networkAddressInternal )
                || networkAddressInternal.Port < 0)
            {
                throw new FaultException<InvalidArgumentFault>( new InvalidArgumentFault { Message = NetworkAddressFormatException, ParameterName = "networkAddress" } );
            }

            // The raw string is passed on, not the parsed value, which serves only for validation.
            Guid lprDeviceId = await tattileCameraController.ConnectDeviceAsync( networkAddress, username, password );
            // An empty Guid makes the method return null instead of reading capabilities or
            // throwing.
            if (lprDeviceId != Guid.Empty)
            {
                LprDeviceData lprDeviceCapabilities = await tattileCameraController.GetDeviceCapabilitiesAsync( lprDeviceId );
                // Null capabilities still yield a result with state Disconnected, serial -1, and
                // null type and firmware.
                var licensePlateReaderData = new LicensePlateReaderData
                {
                    ConnectionState = lprDeviceCapabilities != null? ConvertToContractConnectionState( lprDeviceCapabilities.ConnectionState ) : LicensePlateReaderConnectionState.Disconnected,
                    DeviceType = lprDeviceCapabilities?.DeviceType,
                    SerialNumber = lprDeviceCapabilities?.SerialNumber ?? -1,
                    FirmwareVersion = lprDeviceCapabilities?.FirmwareVersion
                };

                return licensePlateReaderData;
            }

            return null;
        }

        /// <summary>
        /// Uninitialized and Disconnected both map to Disconnected; any other value throws
        /// ArgumentException, which propagates out of GetDeviceDataAsync.
        /// </summary>
        private static LicensePlateReaderConnectionState ConvertToContractConnectionState( LprConnectionStateEnum connectionState )
        {
            switch (connectionState)
            {
                case LprConnectionStateEnum.Connected:
                    return LicensePlateReaderConnectionState.Connected;
                case LprConnectionStateEnum.Connecting:
                    return LicensePlateReaderConnectionState.Connecting;
                case LprConnectionStateEnum.Uninitialized:
                case LprConnectionStateEnum.Disconnected:
                    return LicensePlateReaderConnectionState.Disconnected;
                default:
                    throw new ArgumentException(string.Format("Unknown connection state provided: {0}.", connectionState), "connectionState");
            }
        }
    }
}
