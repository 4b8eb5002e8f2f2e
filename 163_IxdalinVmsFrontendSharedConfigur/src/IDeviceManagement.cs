using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Allegiant;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.AnalogMonitorGroup;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Cameras;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Decoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dibos;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dvr;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Encoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Nvr;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.OtherDevices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Workstation;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If {
    /// <summary>
    /// Provides access to the basic device management functions.
    /// </summary>
    public interface IDeviceManagement {
        /// <summary>
        /// Creates a new VRM device.
        /// </summary>
        /// <param name="networkAddress">The network address.</param>
        /// <param name="displayName">The displayed name.</param>
        /// <returns></returns>
        IVrm CreateVrm( string networkAddress, string displayName );

        /// <summary>
        /// Creates a new DVR device.
        /// </summary>
        /// <param name="networkAddress">The network address.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="displayName">The displayed name.</param>
        /// <returns>The created DVR.</returns>
        IDvrServer CreateDvrServer( string networkAddress, string userName, string password, string displayName );

        /// <summary>
        /// Gets all VRM devices.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        IEnumerable<T> GetAllVrm<T>() where T : class, Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm.IBaseVrm;

        /// <summary>
        /// Gets VRM devices selected by a predicate.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate">a predicate expression to select the devices.</param>
        /// <returns>
        /// A list of VRM devices.
        /// </returns>
        IEnumerable<T> GetVrm<T>( System.Predicate<T> predicate ) where T : class, Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm.IBaseVrm;

        /// <summary>
        /// Tries to get one VRM device by IP address.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="networkAddress">The IP address.</param>
        /// <param name="vrm">The found VRM device.</param>
        /// <returns>
        /// True if found
        /// </returns>
        bool TryGetVrmByIpAddress<T>( string networkAddress, out T vrm ) where T : class, Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm.IBaseVrm;

        /// <summary>
        /// Gets all DVR server devices.
        /// </summary>
        /// <returns>A list of DVR devices.</returns>
        IEnumerable<IDvrServer> GetAllDvrServer( );

        /// <summary>
        /// Gets a list of DVR devices selected by a predicate.
        /// </summary>
        /// <param name="predicate">a predicate expression to select the devices.</param>
        /// <returns>A list of DVR devices.</returns>
        IEnumerable<IDvrServer> GetDvrServer( System.Predicate<IDvrServer> predicate );

        /// <summary>
        /// Gets a list of Dibos devices.
        /// </summary>
        /// <returns>A list of Dibos devices.</returns>
        IEnumerable<IDibosServer> GetAllDibosServer( );

        /// <summary>
        /// Gets a list of ADAM devices.
        /// </summary>
        /// <returns>A list of ADAM devices.</returns>
        IEnumerable<IAdam> GetAllAdam( );

        /// <summary>
        /// Gets a list of Allegiant devices.
        /// </summary>
        /// <returns>A list of Allegiant devices.</returns>
        IEnumerable<IAllegiant> GetAllAllegiant( );

        /// <summary>
        /// Gets a list of ATM devices.
        /// </summary>
        /// <returns>A list of ATM devices.</returns>
        IEnumerable<IAtm> GetAllAtm( );

        /// <summary>
        /// Gets a list of Analog Monitor devices.
        /// </summary>
        /// <returns>A list of Analog Monitor devices.</returns>
        IEnumerable<IAnalogMonitorGroup> GetAllAnalogMonitorGroup( );

        /// <summary>
        /// Gets a list of Workstation devices.
        /// </summary>
        /// <returns>A list of Workstation devices.</returns>
        IEnumerable<IWorkstation> GetAllWorkstation( );

        /// <summary>
        /// Gets a list of MVS devices.
        /// </summary>
        /// <returns>A list of MVS devices.</returns>
        IEnumerable<IMobileVideoService> GetAllMobileVideoService( );

        /// <summary>
        /// Gets a list of ESerires devices.
        /// </summary>
        /// <returns>A list of ESerires devices.</returns>
        IEnumerable<IESeriesStorage> GetAllESeriesStorage( );

        /// <summary>
        /// Gets a list of NVR devices.
        /// </summary>
        /// <returns>A list of NVR devices.</returns>
        IEnumerable<INvr> GetAllNvr( );
        
        /// <summary>
        /// Gets vidos nvr.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IVidosNvr> GetAllVidosNvr();

        /// <summary>
        /// Gets a list of PosBridge devices.
        /// </summary>
        /// <returns>A list of PosBridge devices.</returns>
        IEnumerable<IPosBridge> GetAllPosBridge( );

        /// <summary>
        /// Gets a list of SMTP servers.
        /// </summary>
        /// <returns>A list of SMTP servers.</returns>
        IEnumerable<ISmtp> GetAllSmtp( );

        /// <summary>
        /// Gets a list of Virtual Inputs.
        /// </summary>
        /// <returns>A list of Virtual Inputs.</returns>
        IEnumerable<IVirtualInput> GetAllVirtualInput( );

        /// <summary>
        /// Gets a list of Local Storage encoders.
        /// </summary>
        /// <returns>A list of Local Storage encoders.</returns>
        IEnumerable<IEncoder> GetLocalStorageEncoders( );

        /// <summary>
        /// Gets a list of keyboards.
        /// </summary>
        /// <returns>A list of keyboards.</returns>
        IEnumerable<IKeyboard> GetAllKeyboards( );

        /// <summary>
        /// Gets a list of encoders.
        /// </summary>
        /// <returns>
        /// A list of encoders.
        /// </returns>
        IEnumerable<IEncoder> GetAllEncoders( );

        /// <summary>
        /// Gets a list of encoders selected by a predicate.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate">a predicate expression to select the devices.</param>
        /// <returns>
        /// A list of encoders.
        /// </returns>
        IEnumerable<T> GetEncoders<T>( System.Predicate<T> predicate ) where T : class, Devices.Encoder.IEncoder;

        /// <summary>
        /// Gets a list of Live Only encoders.
        /// </summary>
        /// <returns>A list of Live Only encoders.</returns>
        IEnumerable<IEncoder> GetLiveOnlyEncoders( );

        /// <summary>
        /// Gets a list of decoders.
        /// </summary>
        /// <returns>A list of decoders.</returns>
        IEnumerable<IDecoder> GetAllDecoders( );

        /// <summary>
        /// Gets a list of cameras.
        /// </summary>
        /// <returns>A list of cameras.</returns>
        IEnumerable<ICamera> GetAllCameras( );

        /// <summary>
        /// Gets a list of port mappings.
        /// </summary>
        /// <returns>A list of port mappings.</returns>
        IEnumerable<IPortMapping> GetAllPortMappings( );

        /// <summary>
        /// Creates a new decoder device.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        /// <param name="capabilities">The capabilities.</param>
        /// <returns>The created decoder device.</returns>
        IDecoder CreateDecoder( IDeviceData deviceData, GenericCapabilities capabilities );

        /// <summary>
        /// Creates a new MVS service.
        /// </summary>
        /// <param name="networkAddress">The network address.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="displayName">The displayed name.</param>
        /// <returns>The created MVS service.</returns>
        IMobileVideoService CreateMobileVideoService( string networkAddress, string userName, string password, string displayName );
    }
}
