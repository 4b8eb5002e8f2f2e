/*
 * Switches a relay on or off with a synchronous WCF call, creating a fresh channel from the given
 * settings for each call. After success and after the three service faults the channel is closed
 * in the background; any other exception aborts it. Exceptions are rethrown to the caller after
 * this cleanup.
 */
using System;
using System.ServiceModel;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;

namespace Ixdalin.Vms.Server
{
    internal static class RelayProxy
    {
        internal static void SwitchOn(WsSettings wsSettings, Guid relayId)
        {
            // Declared outside the try so the catch blocks can release a channel created before
            // the failure; it stays null when the factory or CreateChannel throws, and Close or
            // Abort then do nothing.
            ICommunicationObject communicationObject = null;
            try
            {
                var channelFactory = new ChannelFactory<IRelayService>(
                    wsSettings.Binding,
                    wsSettings.EndpointAddress);
                IRelayService relayService = channelFactory.CreateChannel();
                communicationObject = relayService as ICommunicationObject;
                relayService.SwitchOn(wsSettings.UserCredentials, relayId);
                Close(communicationObject);
            }
            catch (FaultException<WrongUserCredentialsException>)
            {
                // A fault arrives over a working channel, so it is closed normally and the fault
                // reaches the caller unchanged.
                Close(communicationObject);
                throw;
            }
            catch (FaultException<InvalidSubDeviceIdException>)
            {
                Close(communicationObject);
                throw;
            }
            catch (FaultException<AccessDeniedException>)
            {
                Close(communicationObject);
                throw;
            }
            catch (Exception)
            {
                // Other failures such as timeouts can leave the channel faulted, where WCF Close
                // throws, so it is aborted instead.
                Abort(communicationObject);
                throw;
            }
        }

        /// <summary>
        /// Same handling as SwitchOn, but issues SwitchOff.
        /// </summary>
        internal static void SwitchOff(WsSettings wsSettings, Guid relayId)
        {
            ICommunicationObject communicationObject = null;
            try
            {
                var channelFactory = new ChannelFactory<IRelayService>(
                    wsSettings.Binding,
                    wsSettings.EndpointAddress);
                IRelayService relayService = channelFactory.CreateChannel();
                communicationObject = relayService as ICommunicationObject;
                relayService.SwitchOff(wsSettings.UserCredentials, relayId);
                Close(communicationObject);
            }
            catch (FaultException<WrongUserCredentialsException>)
            {
                Close(communicationObject);
                throw;
            }
            catch (FaultException<InvalidSubDeviceIdException>)
            {
                Close(communicationObject);
                throw;
            }
            catch (FaultException<AccessDeniedException>)
            {
                Close(communicationObject);
                throw;
            }
            catch (Exception)
            {
                Abort(communicationObject);
                throw;
            }
        }

        private static void Close(ICommunicationObject communicationObject)
        {
            if (communicationObject != null)
            {
                // No callback, so the close completes on its own and its errors are not observed
                // here.
                communicationObject.BeginClose(null, null);
            }
        }

        private static void Abort(ICommunicationObject communicationObject)
        {
            if (communicationObject != null)
            {
                communicationObject.Abort();
            }
        }
    }
}
