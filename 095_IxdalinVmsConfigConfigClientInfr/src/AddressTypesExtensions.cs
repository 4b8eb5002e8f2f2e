/*
 * Classifies network devices into address types and decides whether a device of one type may share
 * a network address with a device of another type. GetAddressType maps a device to an AddressTypes
 * value by runtime type checks. IsEqualAddressOk takes the type of the address being entered and
 * the type of a device that already uses it, and says whether that sharing is acceptable.
 * NetworkAddressValidator combines the two to turn each shared address into either a warning or an
 * error.
 */
using System;

using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;

using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.OtherDevices.AccessControl;
using ObjectRepository.Packages.OtherDevices.Lpr;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public static class AddressTypesExtensions
    {
        public static bool Is(this AddressTypes addressType, AddressTypes compareTo)
        {
            return addressType == compareTo;
        }

        public static bool IsNot(this AddressTypes addressType, AddressTypes compareTo)
        {
            return !Is(addressType, compareTo);
        }

        /// <summary>
        /// Returns true when sharing is acceptable and false when it is not, with givenAddressType
        /// on the side being entered. Some rules hold in one direction only: a given
        /// LocalStorageDevice may share with an existing Encoder (true), but a given Encoder
        /// sharing with an existing LocalStorageDevice gets false. Two devices of the same type
        /// always get false, because no rule below matches a pair of equal types.
        /// </summary>
        public static bool IsEqualAddressOk(this AddressTypes givenAddressType, AddressTypes existingAddressType)
        {
            // Exactly one side must be SnmpTrapManager for this to apply. Two SnmpTrapManagers
            // fall through and end in false.
            if (givenAddressType.Is(AddressTypes.SnmpTrapManager) && existingAddressType.IsNot(AddressTypes.SnmpTrapManager) ||
                givenAddressType.IsNot(AddressTypes.SnmpTrapManager) && existingAddressType.Is(AddressTypes.SnmpTrapManager))
            {
                return true;
            }
            
            // This check comes after the SNMP rule, so an Unspecified given type still returns
            // true against an existing SnmpTrapManager.
            if (givenAddressType.Is(AddressTypes.Unspecified))
                return false;

            // Pairs that may share an address. Workstation, StreamingGateway and DiBosServer pair
            // with any different type in either direction. Vrm pairs with VrmFailover and with
            // DvrServer both ways. AutoDetected pairs with OnvifDevice and with
            // AccessControlLprEntryReader both ways. LocalStorageDevice counts only as the given
            // type. Example: a given Vrm against an existing DvrServer gives true.
            if ((givenAddressType.Is(AddressTypes.Workstation) && existingAddressType.IsNot(AddressTypes.Workstation))
                || (givenAddressType.IsNot(AddressTypes.Workstation) && existingAddressType.Is(AddressTypes.Workstation))
                || (givenAddressType.Is(AddressTypes.LocalStorageDevice) && existingAddressType.IsNot(AddressTypes.LocalStorageDevice))
                || (givenAddressType.Is(AddressTypes.StreamingGateway) && existingAddressType.IsNot(AddressTypes.StreamingGateway))
                || (givenAddressType.IsNot(AddressTypes.StreamingGateway) && existingAddressType.Is(AddressTypes.StreamingGateway))
                || (givenAddressType.Is(AddressTypes.Vrm) && existingAddressType.Is(AddressTypes.VrmFailover))
                || (givenAddressType.Is(AddressTypes.VrmFailover) && existingAddressType.Is(AddressTypes.Vrm))
                || (givenAddressType.Is(AddressTypes.Vrm) && existingAddressType.Is(AddressTypes.DvrServer))
                || (givenAddressType.Is(AddressTypes.DvrServer) && existingAddressType.Is(AddressTypes.Vrm))
                || (givenAddressType.Is(AddressTypes.DiBosServer) && existingAddressType.IsNot(AddressTypes.DiBosServer))
                || (givenAddressType.IsNot(AddressTypes.DiBosServer) && existingAddressType.Is(AddressTypes.DiBosServer))
                || (givenAddressType.Is(AddressTypes.AutoDetected) && existingAddressType.Is(AddressTypes.OnvifDevice))
                || (givenAddressType.Is(AddressTypes.OnvifDevice) && existingAddressType.Is(AddressTypes.AutoDetected))
                || (givenAddressType.Is(AddressTypes.AutoDetected) && existingAddressType.Is(AddressTypes.AccessControlLprEntryReader))
                || (givenAddressType.Is(AddressTypes.AccessControlLprEntryReader) && existingAddressType.Is(AddressTypes.AutoDetected)))
            {
                return true;
            }

            // Every other combination is an address conflict, for example a given Encoder against
            // an existing Decoder.
            return false;
        }

        /// <summary>
        /// The branches are tested in order and the first match wins, so a device that satisfies
        /// several checks gets the earliest type. DVR cameras map to DvrServer, the same type as
        /// their recorder. A null device or one of any unlisted class gets Unspecified, because
        /// `is` is false for null.
        /// </summary>
        public static AddressTypes GetAddressType(this INetworkDevice networkDevice)
        {
            if (networkDevice is BaseVrmDataObject)
            {
                return AddressTypes.Vrm;
            }
            else if (networkDevice is NVRDataObject || networkDevice is VidosNvrDataObject)
            {
                return AddressTypes.LocalStorageDevice;
            }
            else if (networkDevice is VrmStorage)
            {
                return AddressTypes.VrmFailover;
            }
            else if (networkDevice is AnyEncoderDataObject || networkDevice is AnyCameraDataObject)
            {
                return AddressTypes.AutoDetected;
            }
            else if (networkDevice is OnvifEncoderDataObject || networkDevice is OnvifCameraDataObject || networkDevice is OnvifRelayDataObject || networkDevice is OnvifEncoderInputDataObject)
            {
                return AddressTypes.OnvifDevice;
            }
            else if (networkDevice is EncoderDeviceDataObject)
            {
                return AddressTypes.Encoder;
            }
            else if (networkDevice is DecoderDeviceDataObject)
            {
                return AddressTypes.Decoder;
            }
            else if (networkDevice is WorkstationDataObject)
            {
                return AddressTypes.Workstation;
            }
            else if (networkDevice is StreamingGatewayDataObject)
            {
                return AddressTypes.StreamingGateway;
            }
            else if (networkDevice is DiBosServerDeviceDataObject)
            {
                return AddressTypes.DiBosServer;
            }
            else if (networkDevice is DvrServerDeviceDataObject || networkDevice is DvrCameraDataObject)
            {
                return AddressTypes.DvrServer;
            }
            else if (networkDevice is AccessControlSystemDeviceDataObject)
            {
                return AddressTypes.AccessControlSystemDevice;
            }
            else if (networkDevice is TattileCameraDataObject)
            {
                return AddressTypes.AccessControlLprEntryReader;
            }
            else if (networkDevice is SnmpTrapBaseDeviceDataObject)
            {
                return AddressTypes.SnmpTrapManager;
            }
            else if (networkDevice is UnmonitoredNetworkDeviceDataObject unmonitoredNetworkDeviceDataObject)
            {
                // Unmonitored devices are classified by their declared DeviceType rather than by
                // their class: Dvr gives DvrServer, IxdalinEncoder gives Encoder, and any other
                // value gives Unspecified.
                switch (unmonitoredNetworkDeviceDataObject.DeviceType)
                {
                    case UnmonitoredNetworkDeviceTypeEnum.Dvr:
                        return AddressTypes.DvrServer;
                    case UnmonitoredNetworkDeviceTypeEnum.IxdalinEncoder:
                        return AddressTypes.Encoder;
                    default:
                        return AddressTypes.Unspecified;
                }
            }
            return AddressTypes.Unspecified;
        }

        /// <summary>
        /// Ordinal comparison that ignores case but does not trim, so "CAM1" equals "cam1", while
        /// "cam1 " does not. Two null addresses count as equal.
        /// </summary>
        public static bool IsNetworkAddressEqual(this INetworkDevice existingDevice, string networkAddress)
        {
            return string.Compare(networkAddress, existingDevice.NetworkAddress, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
