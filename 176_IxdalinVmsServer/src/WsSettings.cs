/*
 * Holds the binding, endpoint address and user credentials used to open a channel to the device
 * web service; the values are set once at construction and read by the dome actions and the relay
 * calls.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;

namespace Ixdalin.Vms.Server
{
    internal class WsSettings
    {
        internal WsSettings(Binding binding, EndpointAddress endpointAddress, UserCredentials userCredentials)
        {
            Binding = binding;
            EndpointAddress = endpointAddress;
            UserCredentials = userCredentials;
        }

        internal Binding Binding { get; private set; }

        internal EndpointAddress EndpointAddress { get; private set; }

        internal UserCredentials UserCredentials { get; private set; }
    }
}
