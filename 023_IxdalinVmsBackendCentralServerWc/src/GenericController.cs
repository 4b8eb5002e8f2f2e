/*
 * Pushes data from the caller out of the server: text attached to a camera as an external data
 * event, strings sent to a virtual input, and email sent through a configured provider. Each send
 * method first validates its arguments and the auth context, then the target entity and the
 * caller's right to use it. Only then does it send, wrapping any send failure in a device-control
 * fault that carries the original message. The SMS entry point always throws.
 */
using System;
using System.Linq;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.AdditionalData;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    internal class GenericController : BaseController
    {
        private readonly IEventManager eventManager;
        private readonly IVirtualInputManager virtualInputManager;
        private readonly ISendManager sendManager;

        internal GenericController(DeviceControlServiceExceptionsProvider exceptionsProvider, DeviceControlServiceHelperProvider helperProvider, PermissionsValidator permissionsValidator, IEventManager eventManager, IVirtualInputManager virtualInputManager, ISendManager sendManager)
            : base(exceptionsProvider, helperProvider, permissionsValidator)
        {
            this.eventManager       = eventManager;
            this.virtualInputManager = virtualInputManager;
            this.sendManager = sendManager;
        }

        /// <summary>
        /// Data strings are keyed by position: string i is stored under
        /// AttributeInfoProvider.DataIds[i], so the count limit equals the number of available IDs.
        /// Example: with five data IDs, three strings fill the first three keys and six strings are
        /// rejected.
        /// </summary>
        public void SendCameraData(Guid cameraEntityId, string applicationId, DateTime dateTimeUtc, string[] dataStrings, AuthorizationContext authContext)
        {
            if (string.IsNullOrEmpty(applicationId))
            {
                throw ExceptionsProvider.GetInvalidArgumentException("applicationId", "Argument \"applicationId\" must not be null or empty.");
            }

            if (dataStrings == null)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("dataStrings", "Data strings could not be 'null'.");
            }

            var idCount = AttributeInfoProvider.DataIds.Count;
            if (dataStrings.Length > idCount)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("dataStrings", $"Count of data strings to be send through the camera device, could not exceed {idCount} strings.");
            }

            ValidateContextOrThrow(authContext);

            // The device must both exist and implement IExternalDataEvent; anything else fails as
            // an invalid argument before permissions are checked.
            var cameraEntity = eventManager.GetDevice(cameraEntityId) as IExternalDataEvent;
            if (cameraEntity == null)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("cameraEntityId", $"Specified camera entity ID ('{cameraEntityId}') does not exist or is not a camera entity.");
            }

            // The permission fault uses one message for a missing device and for a lack of rights,
            // so it does not reveal which case applied.
            if (!PermissionsValidator.ValidateEntityPermission(cameraEntityId, (int)EntityType.Camera, authContext, Directive.Owner))
            {
                throw ExceptionsProvider.GetEntityAccessException("Device does not exist or caller lacks device permissions", authContext);
            }

            var externalData = new System.Collections.Generic.Dictionary<string, object>();
            for (var i = 0; i < dataStrings.Length; i++)
            {
                // Null elements are rejected inside the loop, so earlier elements may already be
                // in the dictionary; it is local and is discarded when this throws.
                if (dataStrings[i] == null)
                {
                    throw ExceptionsProvider.GetInvalidArgumentException("dataStrings", "Argument \"dataStrings\" must not contain <null> elements.");
                }
                externalData.Add(AttributeInfoProvider.DataIds[i], dataStrings[i]);
            }

            try
            {
                // Any send failure, whatever its type, becomes a device-control fault that carries
                // only the message.
                cameraEntity.SendExternalDataEvent(applicationId, dateTimeUtc, externalData);
            }
            catch (Exception e)
            {
                throw ExceptionsProvider.GetDeviceControlException(e.Message);
            }
        }

        /// <summary>
        /// Accepts at most 10 strings. The manager lookup is wrapped separately so its errors
        /// become device-control faults, while a missing input and a missing Owner permission both
        /// give the same entity-access fault.
        /// </summary>
        public void SendVirtualInputData(Guid virtualInputEntityId, string[] dataStrings, ulong externalId, AuthorizationContext authContext)
        {
            if (dataStrings == null)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("dataStrings", "Data strings could not be 'null'.");
            }

            if (dataStrings.Length > 10)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("dataStrings", "Count of data strings, to be send to the virtual input, could not exceed 10 strings.");
            }

            ValidateContextOrThrow(authContext);

            VirtualInput virtualInput;
            try
            {
                virtualInput = virtualInputManager.GetVirtualInputById(virtualInputEntityId);
            }
            catch (Exception e) 
            {
                throw ExceptionsProvider.GetDeviceControlException(e.Message);
            }

            // When IsNull is true, the short-circuit skips the permission call and the access
            // fault is thrown directly.
            if (virtualInput.IsNull || !PermissionsValidator.ValidateEntityPermission(virtualInputEntityId, 6, authContext, Directive.Owner))
            {
                throw ExceptionsProvider.GetEntityAccessException("Device does not exist or caller lacks device permissions", authContext);
            }

            try
            {
                virtualInputManager.SendData(virtualInput, (long)externalId, dataStrings);
            }
            catch (Exception e)
            {
                throw ExceptionsProvider.GetDeviceControlException(e.Message);
            }
        }

        public void SendEmail(Guid emailProviderId, string receivers, string subject, string message, AuthorizationContext authContext)
        {
            ValidateContextOrThrow(authContext);

            if (string.IsNullOrWhiteSpace(receivers))
            {
                throw ExceptionsProvider.GetInvalidArgumentException("receivers", $"Receivers could not be empty or 'null'.");
            }

            var receiversIncorrect = receivers.Split(';', ',').Where(receiver => !DeviceControlServiceParametersValidator.ValidateEmailAddress(receiver.Trim())).ToArray();
            if (receiversIncorrect.Length != 0)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("receivers", $"Receivers ('{string.Join("', '", receiversIncorrect)}') have incorrect email address format.");
            }

            // Looking the provider up with the caller's group ID returns null both for a missing
            // provider and for one that the group cannot see, and either case fails here.
            if (HelperProvider.GetEntity<EmailProvider>(emailProviderId, HelperProvider.GetUserGroupId(authContext)) == null)
            {
                throw ExceptionsProvider.GetInvalidArgumentException("emailProviderId", $"Email provider with specified ID ('{emailProviderId}') does not exist or user could not see it.");
            }

            try
            {
                // The original receivers string, not the split list, is passed to Mail.
                MailProvider mProvider = sendManager.GetMailProviderById(emailProviderId);
                sendManager.Mail(mProvider, receivers, subject, message);
            }
            catch (Exception e)
            {
                throw ExceptionsProvider.GetDeviceControlException(e.Message);
            }
        }

        /// <summary>
        /// Always throws a device-control fault; no argument or context is checked first.
        /// </summary>
        public void SendSms(Guid smsProviderId, string phoneNumberReceiver, string message, AuthorizationContext authContext)
        {
            throw ExceptionsProvider.GetDeviceControlException("Sms feature has been removed");
        }
    }
}
