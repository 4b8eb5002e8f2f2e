/*
 * Supplies caption prefixes for objects. The null provider always returns an empty string, while
 * the mapping provider prefixes cameras, inputs and relays with the display name of their server
 * and returns an empty string for every other object.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using System;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    class NullMappingPrefixCaptionProvider : IPrefixCaptionProvider
    {
        public string Prefix(object testObject)
        {
            return string.Empty;
        }
    }

    class MappingPrefixCaptionProvider : IPrefixCaptionProvider
    {
        private readonly ICentralServerManager centralServerManager;

        public MappingPrefixCaptionProvider(ICentralServerManager centralServerManager)
        {
            if (centralServerManager == null)
            {
                throw new ArgumentNullException(nameof(centralServerManager));
            }

            this.centralServerManager = centralServerManager;
        }

        public string Prefix(object testObject)
        {
            if (testObject is CameraDataObject || testObject is InputDataObject || testObject is RelayDataObject)
            {
                // A recording camera with a parent takes its server id from the parent; any other
                // camera, input or relay, and a recording camera without a parent, uses its own
                // server id.
                DataObject objWithServerId = testObject is RecordingCameraDataObject recCamera && recCamera.Parent != null
                    ? recCamera.Parent
                    : testObject as DataObject;
                var server = centralServerManager.TryGetServer(objWithServerId.ServerId);
                // A server id that the central server manager cannot resolve gives no prefix, the
                // same as an unsupported object type.
                if (server == null)
                {
                    return string.Empty; // no prefix in local mode
                }

                return string.Format("{0}", server.ServerDisplayName);
            }

            return string.Empty;
        }
    }
}
