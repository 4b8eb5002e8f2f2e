/*
 * Exposes Tattile licence-plate cameras through the WCF device-proxy contract, with proxy
 * creation, lookup and removal delegated to the proxy manager and subscriptions and buffered
 * events delegated to the events manager, both taken from the host's static properties. Events are
 * delivered by long polling. BeginGetEventsFromAllDevices creates a GetEventsAsyncResult and
 * either completes it at once or arms a one-shot timer. OnGetEventsTimerAction completes it when
 * events are buffered or the maximum wait has passed. ProcessGetAllEventsRequest drains the
 * buffer, converts it with TransformEvents and completes the request, which
 * EndGetEventsFromAllDevices then reads. Polling settings live in a static field shared by every
 * instance, and most public methods log non-critical exceptions and return null or nothing instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using log4net;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using System.ServiceModel;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    /// <summary>
    /// A new instance is created for every call, so all per-call state lives in the host's static
    /// managers; apart from the static polling settings, the mutable fields here are not shared between calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TattileAdapterService : IDeviceProxyProvider
    {
        /// <summary>
        /// Filled with the parameter name, so an empty password yields the message "password cannot
        /// be empty."
        /// </summary>
        private const string EmptyArgumentFault = "{0} cannot be empty.";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TattileAdapterService));

        /// <summary>
        /// Both managers are shared objects owned by the host; every per-call instance reads the
        /// same references in its constructor.
        /// </summary>
        private readonly ITattileEventsManager eventsManager;
        private readonly ITattileCameraProxyManager proxyManager;

        // Timer to trigger GetAllEvents() => BeginGetEvents() when the wait time expires.
        private readonly SystemThreadingTimer getEventsTimer;

        // Serialization and synchronization.
        private readonly object syncObject = new object();

        // Settings.
        private static volatile EventPollingParams eventPollingParameters =
            new EventPollingParams { MinWaitTimeInMs = 0, MaxWaitTimeInMs = 1000, EventLimitToReturn = 0, MaxEventsToBufferPerDevice = 10 };

        // Result of the current event polling operation.
        private GetEventsAsyncResult getEventsAsyncResult;

        /// <summary>
        /// Reads the host's static managers, so the host must have been constructed before WCF
        /// creates any instance; the timer is created here but does not run until Change is called.
        /// </summary>
        public TattileAdapterService()
        {
            eventsManager = TattileAdapterServiceHost.EventManager;
            proxyManager = TattileAdapterServiceHost.ProxyManager;
            getEventsTimer = new SystemThreadingTimer(OnGetEventsTimerAction);
        }

        /// <summary>
        /// The three argument checks are the only paths that throw to the caller; failures inside
        /// the proxy manager are logged and turn into a null result.
        /// </summary>
        public DeviceProxyInfo CreateDeviceProxy(string connectionString, string userOnDevice, string password, string additionalConnectInfo)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                // Raised as a typed fault so the client receives the parameter name as well as the
                // message.
                throw GetInvalidArgumentFault(nameof(connectionString), string.Format(CultureInfo.CurrentCulture, EmptyArgumentFault, nameof(connectionString)));
            }

            if (string.IsNullOrEmpty(userOnDevice))
            {
                throw GetInvalidArgumentFault(nameof(userOnDevice), string.Format(CultureInfo.CurrentCulture, EmptyArgumentFault, nameof(userOnDevice)));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw GetInvalidArgumentFault(nameof(password), string.Format(CultureInfo.CurrentCulture, EmptyArgumentFault, nameof(password)));
            }

            DeviceProxyInfo result = null;

            try
            {
                lock (syncObject)
                {
                    TattileCameraProxy newTattileCameraProxy = proxyManager.CreateProxy(connectionString, userOnDevice, password);
                    // If the manager returns no proxy, the null-conditional leaves result null
                    // instead of throwing.
                    result = newTattileCameraProxy?.DeviceProxyInfo;
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during CreateDeviceProxy: {0}", ex);
            }

            return result;
        }

        /// <summary>
        /// A failed removal is only logged, so the caller cannot tell whether the token was
        /// released.
        /// </summary>
        public void ReleaseDeviceProxy(Guid proxyToken)
        {
            try
            {
                lock (syncObject)
                {
                    proxyManager.RemoveProxy(proxyToken);
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during ReleaseDeviceProxy: {0}", ex);
            }
        }

        /// <summary>
        /// The settings go into the static field, so they take effect for every proxy and every
        /// later service instance, whatever token is passed.
        /// </summary>
        public void SetEventPollingParams(Guid proxyToken, EventPollingParams eventPollingParams)
        {
            try
            {
                lock (syncObject)
                {
                    eventPollingParameters = eventPollingParams;
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during SetEventPollingParams: {0}", ex);
            }
        }

        /// <summary>
        /// Returns the shared settings object itself; null is returned only when an exception was
        /// logged.
        /// </summary>
        public EventPollingParams GetEventPollingParams(Guid proxyToken)
        {
            try
            {
                lock (syncObject)
                {
                    return eventPollingParameters;
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during GetEventPollingParams: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// On success returns a one-element snapshot with the proxy's current connection state; an
        /// unknown token, a refused subscription or an exception all give null.
        /// </summary>
        public DeviceStateEvents[] SubscribeForEvents(Guid proxyToken, DeviceEventFilter[] devEvFilters)
        {
            try
            {
                lock (syncObject)
                {
                    if (proxyManager.TryGetProxy(proxyToken, out TattileCameraProxy proxy))
                    {
                        // The proxy will filter events when it asks for them with GetEvents, currently
                        // our implementation (since we have a very simple proxy) is just to send back
                        // events from the cache.
                        if (eventsManager.Subscribe(proxyToken))
                        {
                            return new[]
                            {
                                new DeviceStateEvents
                                {
                                    // The device id comes from the proxy's own info, so the
                                    // snapshot matches the ids used later in TransformEvents.
                                    DeviceId = proxy.DeviceProxyInfo.Device.DeviceId,
                                    StateEvents = new StateEvent[]
                                    {
                                        new ConnectionStateEvent
                                        {
                                            State = proxy.ConnectionState
                                        }
                                    }
                                }
                            };
                        }
                    }
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during SubscribeForEvents: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// Delegates to the events manager under the lock; errors are logged, not reported.
        /// </summary>
        public void UnsubscribeAll(Guid proxyToken)
        {
            try
            {
                lock (syncObject)
                {
                    eventsManager.Unsubscribe(proxyToken);
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during UnsubscribeAll: {0}", ex);
            }
        }

        public IAsyncResult BeginGetEvents(Guid proxyToken, AsyncCallback callback, object asyncState)
        {
            // This service implements GetEventFromAllDevices since our device has a very simple implementation.
            throw new NotSupportedException();
        }

        public DeviceEvents[] EndGetEvents(IAsyncResult result)
        {
            // This service implements GetEventFromAllDevices since our device has a very simple implementation.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the pending request and decides whether to answer now or wait; with the default
        /// settings (MinWaitTimeInMs 0) every call completes immediately.
        /// </summary>
        public IAsyncResult BeginGetEventsFromAllDevices(AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;
            try
            {
                lock (syncObject)
                {
                    // Check if there is an existing (pending) request.
                    ProcessGetAllEventsRequest();

                    // Create new async. result.
                    getEventsAsyncResult = new GetEventsAsyncResult(DateTime.UtcNow, callback, asyncState);
                    // Assigned before any completion below, so the caller gets the same object
                    // even when it is already completed.
                    result = getEventsAsyncResult;

                    // A limit of 0 disables this check. Example: limit 5 with 7 buffered events
                    // completes now; limit 5 with 3 buffered and MinWaitTimeInMs 200 falls through
                    // and arms the timer for 200 ms.
                    if (eventPollingParameters.EventLimitToReturn != 0 &&
                        eventsManager.Count() >= eventPollingParameters.EventLimitToReturn)
                    {
                        // If the buffer is full return the events immediately.
                        ProcessGetAllEventsRequest();
                    }
                    else if (eventPollingParameters.MinWaitTimeInMs == 0)
                    {
                        // Return the events immediately (no long polling).
                        ProcessGetAllEventsRequest();
                    }
                    else
                    {
                        // A period of -1, the same value as Timeout.Infinite, makes the timer fire
                        // once; the callback re-arms it if needed.
                        getEventsTimer.Change(eventPollingParameters.MinWaitTimeInMs, -1);
                    }
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                // The exception is only logged, so the caller may receive null or a request that
                // never completed.
                Logger.ErrorFormat("Exception during BeginGetAllEvents: {0}", ex);
            }

            return result;
        }

        /// <summary>
        /// Returns the array that ProcessGetAllEventsRequest stored on the async result; any other
        /// IAsyncResult type gives null.
        /// </summary>
        public DeviceEvents[] EndGetEventsFromAllDevices(IAsyncResult result)
        {
            try
            {
                if (result is GetEventsAsyncResult getallEventResult)
                {
                    return getallEventResult.Result;
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during EndGetAllEvents: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// Must run under syncObject; it does nothing when no request is pending, so calling it at
        /// the start of BeginGetEventsFromAllDevices answers an older outstanding request with the
        /// events buffered so far.
        /// </summary>
        private void ProcessGetAllEventsRequest()
        {
            if (getEventsAsyncResult != null)
            {
                // Cancel existing timer as this function can also get 
                // called synchronously when there are enough events in the buffer.
                getEventsTimer.Change(Timeout.Infinite, Timeout.Infinite);

                // Prepare the reply.
                getEventsAsyncResult.Result = TransformEvents(eventsManager.TakeEvents());
                // Completion runs after Result is set, so a callback that calls
                // EndGetEventsFromAllDevices sees the events.
                getEventsAsyncResult.Complete();
                // Clearing the field stops a later timer callback or Begin call from completing
                // the same request a second time.
                getEventsAsyncResult = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread once the minimum wait has passed. Example: MaxWaitTimeInMs 1000,
        /// a request at t and a firing at t+200 with an empty buffer re-arms for about 800 ms; at
        /// t+1000 the request completes even if nothing arrived, and events arriving in between are
        /// not checked until then.
        /// </summary>
        private void OnGetEventsTimerAction(object state)
        {
            try
            {
                lock (syncObject)
                {
                    // Either max wait timeout is expired or there are events in event buffer.
                    if (getEventsAsyncResult.RequestStartTimeUtc.AddMilliseconds(eventPollingParameters.MaxWaitTimeInMs) <= DateTime.UtcNow ||
                        eventsManager.Count() > 0)
                    {
                        // Return everything we have.
                        ProcessGetAllEventsRequest();
                    }
                    else
                    {
                        // Queue for another round of wait time.
                        TimeSpan timerDurarion = getEventsAsyncResult.RequestStartTimeUtc.AddMilliseconds(
                            eventPollingParameters.MaxWaitTimeInMs) - DateTime.UtcNow;
                        // The remaining time is truncated to whole milliseconds, and the timer
                        // again fires only once.
                        getEventsTimer.Change((int)timerDurarion.TotalMilliseconds, Timeout.Infinite);
                    }
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during OnGetEventsTimerAction: {0}", ex);
            }
        }

        public SetStateReturn SetState(Guid proxyToken, int deviceId, StateEvent newState)
        {
            // only used for arm and disarm
            throw new NotSupportedException();
        }

        //IDeviceProxyProvider Members
        public DeviceTypeDesc[] GetDeviceTypes()
        {
            // Returns a single static descriptor that does not depend on any proxy: an LPR camera
            // with two plate signal types and the connection state event.
            return new[]
            {
                new DeviceTypeDesc
                {
                    DeviceType = DeviceType.LprCamera,
                    DeviceNamespace = "GCA.LPR.DeviceProxy",
                    SignalEventTypes = new[] { SignalEventType.LprLicensePlateDetected, SignalEventType.LprLicensePlateIdentified },
                    StateEventTypes = new[] { StateEventType.ConnectionStateEvent }
                }
            };
        }

        /// <summary>
        /// Runs without the lock. An unknown token gives null, a proxy with no device info gives an
        /// empty array, and otherwise five name/value pairs are returned.
        /// </summary>
        public DeviceCapability[] GetDeviceCapabilities(Guid proxyToken)
        {
            try
            {
                if (proxyManager.TryGetProxy(proxyToken, out TattileCameraProxy proxy))
                {
                    TattileCameraData deviceInfo = proxy.GetDeviceInfo();

                    // SerialNumber and DeviceId are turned into strings through interpolation; the
                    // network address is the proxy's raw connection string.
                    return deviceInfo == null ? new DeviceCapability[] { } : new[]
                    {
                        new DeviceCapability { Name = "Type", Value = "Tattile camera" },
                        new DeviceCapability { Name = "SerialNumber", Value = $"{deviceInfo.SerialNumber}" },
                        new DeviceCapability { Name = "NetworkAddress", Value = proxy.ConnectionString },
                        new DeviceCapability { Name = "UniqueId", Value = $"{proxy.DeviceProxyInfo.Device.DeviceId}" },
                        new DeviceCapability { Name = "FirmwareVersion", Value = deviceInfo.FirmwareVersion }
                    };
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.ErrorFormat("Exception during GetDeviceCapabilities: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// Groups events by the proxy that produced them, drops groups whose proxy is no longer
        /// registered, and caps each kind at MaxEventsToBufferPerDevice. Example: with a cap of 10,
        /// 13 signal events where the last 3 are Detected give 10 SignalEvents and
        /// DroppedSignalEventTypes [Detected]; 12 state events give 10 StateEvents and
        /// DroppedStateEventTypes [ConnectionStateEvent]. Events of neither subtype are ignored.
        /// </summary>
        private DeviceEvents[] TransformEvents(TattileCameraEventBase[] tattileEvents)
        {
            var resultEvents = new List<DeviceEvents>();

            // Fan-out camera events per target proxy.
            foreach (var proxyGroup in tattileEvents.GroupBy(e => e.ProxyToken))
            {
                try
                {
                    // Events whose proxy was released after they were buffered are discarded
                    // silently.
                    if (!proxyManager.TryGetProxy(proxyGroup.Key, out TattileCameraProxy targetProxy))
                    {
                        continue;
                    }

                    // Separate state events from the rest.
                    var stateEvents = proxyGroup.OfType<TattileCameraStateEvent>().ToArray();
                    var signalEvents = proxyGroup.OfType<TattileCameraSignalEvent>().ToArray();

                    resultEvents.Add(new DeviceEvents
                    {
                        DeviceId = targetProxy.DeviceProxyInfo.Device.DeviceId,
                        SignalEvents = signalEvents
                            .Take(eventPollingParameters.MaxEventsToBufferPerDevice)
                            .Select(e => new SignalEvent
                            {
                                SignalEventType = MapEventType(e.EventType),
                                MiscParam = string.Join(";", new[] { e.PlateString, e.PlateCountry }),
                                TimeStampUtc = e.CreationTimeUtc
                            })
                            .ToArray(),
                        StateEvents = stateEvents
                            .Take(eventPollingParameters.MaxEventsToBufferPerDevice)
                            .Select(e => new ConnectionStateEvent
                            {
                                State = e.ConnectionState,
                                StateEventType = StateEventType.ConnectionStateEvent,
                                TimeStampUtc = e.CreationTimeUtc
                            } as StateEvent)
                            .ToArray(),
                        DroppedSignalEventTypes = signalEvents.Skip(eventPollingParameters.MaxEventsToBufferPerDevice)
                            .Select(e => MapEventType(e.EventType))
                            .Distinct()
                            .ToArray(),
                        DroppedStateEventTypes = stateEvents.Length > eventPollingParameters.MaxEventsToBufferPerDevice
                            ? new[] { StateEventType.ConnectionStateEvent }
                            : new StateEventType[] { }
                    });
                }
                catch (Exception ex) when (!ex.IsCritical())
                {
                    // An exception, such as an unknown event type from MapEventType, drops only
                    // this proxy's group; the other groups are still returned.
                    Logger.ErrorFormat("Exception while transforming events for proxy '{0}': {1}", proxyGroup.Key, ex);
                }
            }

            return resultEvents.ToArray();
        }

        /// <summary>
        /// The message is formatted by the caller in the current culture, while the fault reason is
        /// tagged with the invariant culture.
        /// </summary>
        private FaultException GetInvalidArgumentFault(string paramName, string msg)
        {
            return new FaultException<InvalidArgumentFault>(
                new InvalidArgumentFault(paramName, msg),
                new FaultReason(new FaultReasonText(msg, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Only Detected and Identified are mapped; any other value throws, which TransformEvents
        /// catches per proxy group.
        /// </summary>
        private static SignalEventType MapEventType(TattileCameraSignalEventType eventType)
        {
            switch (eventType)
            {
                case TattileCameraSignalEventType.Detected:
                    return SignalEventType.LprLicensePlateDetected;
                case TattileCameraSignalEventType.Identified:
                    return SignalEventType.LprLicensePlateIdentified;
                default:
                    throw new ArgumentException($"Unknown event type: {eventType.ToString()}", nameof(eventType));
            }
        }
    }
}
