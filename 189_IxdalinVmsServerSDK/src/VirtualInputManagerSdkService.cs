/*
 * Lets SDK callers find a virtual input by number, push data to it and switch it on or off. Lookup
 * goes through a data-access service, data through a device-control service, and switching through
 * a DeviceStateHelper wrapped around the events-and-states service. Each service is created from
 * its factory only on first use, and the helper's first use also creates the events-and-states
 * service. Both write methods share one id check that throws for a null id but does nothing for an
 * empty one. Dispose releases only the services that were created.
 */
using System;
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService;
using Ixdalin.Vms.SDK.Internal.ServerSdkContracts;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.ServerSDK
{
    using System.ServiceModel;

    using BigId = Ixdalin.Vms.SDK.Internal.ServerSdkContracts.BigId;

    internal class VirtualInputManagerSdkService : IVirtualInputManagerSdkService, IDisposable
    {
        private readonly ISystemInformationManagerSdkService systemInformationManagerSdkService;
        private readonly Lazy<IDataAccessService> dataAccessService;
        private readonly Lazy<IDeviceControlService> deviceControlService;
        private readonly Lazy<IEventsAndStates> eventsAndStatesService;
        /// <summary>
        /// Built over eventsAndStatesService.Value, so the first switch creates both the helper and
        /// the events-and-states service.
        /// </summary>
        private readonly Lazy<DeviceStateHelper> deviceStateHelper;

        public VirtualInputManagerSdkService(ISystemInformationManagerSdkService systemInformationManagerSdkService,
            IServiceFactory<IDataAccessService> dataAccessServiceFactory,
            IServiceFactory<IDeviceControlService> deviceControlServiceFactory,
            IServiceFactory<IEventsAndStatesForSdk> eventsAndStatesServiceFactory)
        {
            ArgumentGuard.VerifyNullObject(systemInformationManagerSdkService, nameof(systemInformationManagerSdkService));
            ArgumentGuard.VerifyNullObject(dataAccessServiceFactory, nameof(dataAccessServiceFactory));
            ArgumentGuard.VerifyNullObject(deviceControlServiceFactory, nameof(deviceControlServiceFactory));
            ArgumentGuard.VerifyNullObject(eventsAndStatesServiceFactory, nameof(eventsAndStatesServiceFactory));

            this.systemInformationManagerSdkService = systemInformationManagerSdkService;
            dataAccessService = new Lazy<IDataAccessService>(() => dataAccessServiceFactory.CreateService());
            deviceControlService = new Lazy<IDeviceControlService>(() => deviceControlServiceFactory.CreateService());
            // The factory yields IEventsAndStatesForSdk, held here through the IEventsAndStates
            // interface that DeviceStateHelper takes.
            eventsAndStatesService = new Lazy<IEventsAndStates>(() => eventsAndStatesServiceFactory.CreateService());
            deviceStateHelper = new Lazy<DeviceStateHelper>(() => new DeviceStateHelper(eventsAndStatesService.Value));
        }

        #region IVirtualInputManagerSdkService

        public BigId GetVirtualInputByNumber(int number)
        {
            var result = new BigId();
            // Matches only inputs whose source type is VirtualInput and whose number equals the
            // given one.
            var filter = new InputFilter(new[] { DeviceTypes.Input }, null, new[] { (int)SourceType.VirtualInput }, new[] { number });
            // Only the first entity of the result is used; when no virtual input has the given
            // number, the returned BigId has neither DeviceId nor ServerId set.
            var getResult = dataAccessService.Value.GetEntitiesByFilterFirst(filter, 1);

            var entity = getResult.Entities.FirstOrDefault();
            if (entity != null)
            {
                result.DeviceId = entity.Id;
                // The server id comes from the system-information service, not from the entity, so
                // every found input is reported under this server's id.
                result.ServerId = systemInformationManagerSdkService.GetServerId();
            }

            return result;
        }

        public void SendVirtualInputData(BigId virtualInputId, long externalId, params string[] data)
        {
            // An empty id returns here before data is checked, so a null data array with an empty
            // id raises no fault.
            if (!ValidateVirtualInputIdOrThrow(virtualInputId))
            {
                return;
            }

            ValidateDataOrThrow(data);

            AuthorizationContext context = null;
            // externalId is cast from long to ulong without a range check; in the default
            // unchecked context -1 arrives as 18446744073709551615, while non-negative values pass
            // unchanged.
            deviceControlService.Value.SendVirtualInputData(virtualInputId.DeviceId, data, (ulong)externalId, context);
        }

        public void SwitchVirtualInput(BigId virtualInputId, bool openInput)
        {
            if (!ValidateVirtualInputIdOrThrow(virtualInputId))
            {
                return;
            }

            // openInput true sends a digital On state and false sends Off.
            var state = new TypedState
            {
                StateType = StateEventType.Digital,
                StateValue = new OnOffState { Value = openInput ? OnOffStateValue.On : OnOffStateValue.Off }
            };

            deviceStateHelper.Value.SetState(virtualInputId, state);
        }

        #endregion

        #region IDisposable

        private bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Each service is disposed only if its Lazy was created, so an unused service is
                // never built just to be released.
                if (dataAccessService.IsValueCreated)
                {
                    (dataAccessService.Value as IDisposable)?.Dispose();
                }

                if (deviceControlService.IsValueCreated)
                {
                    (deviceControlService.Value as IDisposable)?.Dispose();
                }

                if (eventsAndStatesService.IsValueCreated)
                {
                    (eventsAndStatesService.Value as IDisposable)?.Dispose();
                }
            }

            disposed = true;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Returns false instead of throwing for an empty id, so callers stop without doing
        /// anything; only a null id raises an InvalidArgumentFault.
        /// </summary>
        private static bool ValidateVirtualInputIdOrThrow(BigId virtualInputId)
        {
            if (virtualInputId == null)
            {
                throw new FaultException<InvalidArgumentFault>(new InvalidArgumentFault { ParameterName = "virtualInputId" }, "Value can not be null. Parameter name: 'virtualInputId'.");
            }

            return !virtualInputId.IsEmpty;
        }

        private static void ValidateDataOrThrow(string[] data)
        {
            if (data == null)
            {
                throw new FaultException<InvalidArgumentFault>(new InvalidArgumentFault { ParameterName = "data" }, "Value can not be null. Parameter name: 'data'.");
            }
        }

        #endregion
    }
}
