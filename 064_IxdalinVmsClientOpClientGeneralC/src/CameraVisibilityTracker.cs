/*
 * Tracks which cameras are visible in the alarm and live cameo spaces and reports each change, per
 * server, as a "Visibility" event. On the first FormsAdded event it collects the cameo spaces,
 * works out the user name and group, and starts following the main server's connection state;
 * other servers are followed through ServerAdded. Connection changes are handed to the invocation
 * service's BeginInvoke, which starts a five-second timer while at least one server is online and
 * stops it when none is. Each tick compares the visible camera ids of each connected server with
 * the set last sent to it, and queues an event when they differ. The Stopping event sets a flag
 * under a lock and tears the timer down once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DurableEventQueue;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Infrastructure.Threading.Async;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSubmission;

using log4net;

namespace Ixdalin.Vms.Client.OpClient.GeneralController
{
    /// <summary>
    /// Tracks the visibility of cameras that are shown in the operator client.
    /// </summary>
    public class CameraVisibilityTracker
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CameraVisibilityTracker));

        /// <summary>
        /// The timer interval in milliseconds, so visibility is checked every five seconds.
        /// </summary>
        private const int PollingPeriod = 5000;
        private const string DbgmsgStoppingTracking = "Stopping camera visibility tracking...";
        private const string DbgmsgStartingTracking = "Resuming camera visibility tracking...";
        private const string DbgmsgCheckingCameras = "Checking visible cameras.";
        private const string DbgmsgFailToSendEvent = "Failed to send events due to exception in IEventSubmissionClient.";
        private const string OrderedExecutionInstanceName = nameof(CameraVisibilityTracker);

        /// <summary>
        /// Set only once, in OnHostApplicationStopping. The connection handler reads it under the
        /// lock, while the deferred handler and the tick read it without the lock.
        /// </summary>
        private bool hostApplicationIsStopping;

        /// <summary>
        /// Event sends are added to this queue rather than called directly from the tick.
        /// </summary>
        private readonly OrderedExecution orderedExecution = new OrderedExecution(OrderedExecutionInstanceName);
        private readonly object hostApplicationIsStoppingSyncObject = new object();

        private readonly ICentralServerManager centralServerManager;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        /// <summary>
        /// Filled in ApplicationFormsAdded with the alarm space and all live spaces. It is empty
        /// before then, so a tick would find no cameras.
        /// </summary>
        private readonly List<ICameoSpace> cameoSpacesToSearch;

        private readonly IGuiApplication application;

        private readonly IInvokationService invocationService;

        private readonly Timer visibilityPollTimer;

        /// <summary>
        /// Holds the set last sent to each server. A missing key counts as an empty set, so the
        /// first tick that finds any visible camera sends an event.
        /// </summary>
        private readonly Dictionary<Guid, IEnumerable<InstanceId>> serverIdToVisibleCameras;
        /// <summary>
        /// Holds the servers that are at least partially online. Only these get events, and whether
        /// it is empty decides if the timer runs.
        /// </summary>
        private readonly HashSet<Guid> connectedServers;

        /// <summary>
        /// Both values stay empty until ApplicationFormsAdded reads the user profile. They are
        /// stamped on every event.
        /// </summary>
        private string userName = string.Empty;
        private Guid groupId = Guid.Empty;

        /// <summary>
        /// Mirrors the timer state, so Start and Stop are only called when the state actually
        /// changes.
        /// </summary>
        private bool isTimerRunning;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraVisibilityTracker"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="centralServerManager">Capsules the communication details to all connected central servers.</param>
        /// <param name="multisiteStatusProvider">The multisite status provider.</param>
        /// <param name="invokationService">Provides async invokation feature for the gui dispatcher.</param>
        public CameraVisibilityTracker(IGuiApplication application, ICentralServerManager centralServerManager, IMultisiteStatusProvider multisiteStatusProvider, IInvokationService invokationService)
        {
            this.application = application;
            this.centralServerManager = centralServerManager;
            this.multisiteStatusProvider = multisiteStatusProvider;
            invocationService = invokationService;

            this.cameoSpacesToSearch = new List<ICameoSpace>();
            this.serverIdToVisibleCameras = new Dictionary<Guid, IEnumerable<InstanceId>>();
            this.connectedServers = new HashSet<Guid>();

            // A Windows Forms timer, so Tick is raised through the message loop. It is not started
            // here but only once a server is online.
            this.visibilityPollTimer = new Timer
            {
                Interval = PollingPeriod
            };
            this.visibilityPollTimer.Tick += OnVisibilityPollTimerElapsed;

            this.application.FormsAdded += ApplicationFormsAdded;

            this.application.Stopping += OnHostApplicationStopping;

            this.centralServerManager.ServerAdded += OnServerAdded;
        }

        private void OnHostApplicationStopping(object? sender, HostApplication.ApiHost.ApplicationStopEventArgs eventArgs)
        {
            // The flag is checked and set under the lock, so the teardown runs only once even if
            // Stopping is raised again.
            lock (hostApplicationIsStoppingSyncObject)
            {
                if (hostApplicationIsStopping)
                {
                    return;
                }

                hostApplicationIsStopping = true;
            }

            // The timer is stopped and its handler removed before it is disposed, so no tick runs
            // on a disposed timer.
            visibilityPollTimer.Stop();
            visibilityPollTimer.Tick -= OnVisibilityPollTimerElapsed;
            application.Stopping -= OnHostApplicationStopping;
            visibilityPollTimer.Dispose();
        }

        private void OnServerAdded(object sender, ServerAddedEventArgs eventArgs)
        {
            OnServerAddedImpl(eventArgs.ServerProxy);
        }

        private void OnServerAddedImpl(ICentralServerProxy serverProxy)
        {
            serverProxy.ServerStateChanged += OnCentralServerConnectionChanged;
            // Passes the current state as both the old and the new state, so a server that is
            // already online when it is hooked is counted at once.
            OnCentralServerConnectionChanged(this, new ServerConnectionStateChangedEventArgs(serverProxy.ServerId, serverProxy.ServerConnectionState, serverProxy.ServerConnectionState));
        }

        private void ApplicationFormsAdded(object? sender, EventArgs e)
        {
            // Unsubscribes first, so the setup runs only for the first FormsAdded event.
            application.FormsAdded -= ApplicationFormsAdded;
                    
            cameoSpacesToSearch.Add(CameoService.AlarmCameoSpace);
            cameoSpacesToSearch.AddRange(CameoService.GetCameoSpaces<ILiveCameoSpace>());

            var userProfile = UserData;
            if (userProfile != null)
            {
                // With multisite enabled and remote user group credentials, the login name is put
                // before the profile name. For example, "remote" and "op1" give "remote/op1".
                if (multisiteStatusProvider.IsMultisiteEnabled && centralServerManager.MainServer.Credentials is RemoteUserGroupCredentials)
                {
                    userName = ((RemoteUserGroupCredentials)centralServerManager.MainServer.Credentials).LoginUserName + "/" + userProfile.UserName;
                }
                else
                {
                    userName = userProfile.UserName;
                }

                // Casting a null UserGroupId to Guid would throw InvalidOperationException.
                groupId = (Guid)userProfile.UserGroupId!;
            }

            // The main server is hooked here, after the user data has been read; other servers
            // arrive through OnServerAdded.
            OnServerAddedImpl(centralServerManager.MainServer);
        }

        private void OnCentralServerConnectionChanged(object? sender, ServerConnectionStateChangedEventArgs e)
        {
            lock (hostApplicationIsStoppingSyncObject)
            {
                if (hostApplicationIsStopping)
                {
                    return;
                }

                // The work runs later through BeginInvoke, so it gets its own args carrying the
                // same server id and states.
                var eCopy = new ServerConnectionStateChangedEventArgs(e.ServerId, e.OldState, e.NewState);

                // Queuing happens inside the lock, so no new work is queued after the stopping
                // flag has been set.
                invocationService.BeginInvoke(
                    () =>
                    {
                        OnCentralServerConnectionChangedImpl(eCopy);
                    });
            }
        }

        private void OnCentralServerConnectionChangedImpl(ServerConnectionStateChangedEventArgs e)
        {
            // Checks again, because stopping may have begun between queuing and running.
            if (hostApplicationIsStopping)
            {
                return;
            }

            // A server that is only partially online still counts as connected.
            if (ServerConnectionStateHelper.IsAtLeastPartiallyOnline(e.NewState))
            {
                connectedServers.Add(e.ServerId);
            }
            else
            {
                connectedServers.Remove(e.ServerId);
            }

            bool connectedToAtLeastOneServer = connectedServers.Any();

            if (connectedToAtLeastOneServer && !isTimerRunning)
            {
                Logger.Debug(DbgmsgStartingTracking);
                visibilityPollTimer.Start();
                isTimerRunning = true;
            }
            else if (!connectedToAtLeastOneServer && isTimerRunning)
            {
                Logger.Debug(DbgmsgStoppingTracking);
                visibilityPollTimer.Stop();
                isTimerRunning = false;
                // Clearing the sets means that after a reconnect the first tick sends the full
                // current set to each server again.
                serverIdToVisibleCameras.Clear();
            }
        }

        private void OnVisibilityPollTimerElapsed(object? obj, EventArgs eventArgs)
        {
            if (hostApplicationIsStopping)
            {
                return;
            }

            Logger.DebugFormat(DbgmsgCheckingCameras);
            // This may include servers that are not in connectedServers; SendEvents skips those.
            var centralServerProxies = centralServerManager.AllServersWithAvailableConfig;
            var currentVisibleCameras = GetIdsOfCurrentVisibleCameras(cameoSpacesToSearch);
            SendEvents(currentVisibleCameras, centralServerProxies);
        }

        private void SendEvents(IReadOnlyCollection<InstanceId> currentVisibleCameras, IList<ICentralServerProxy> centralServerProxies)
        {
            foreach (var server in centralServerProxies)
            {
                if (!connectedServers.Contains(server.ServerId))
                {
                    continue;
                }

                // For example, if the previous set was {A, B} and the current one is {B, C}, both
                // Except checks find a difference, and an event with B and C is sent. A current
                // set of {B, A} differs only in order, so no event is sent.
                var currentServerVisibleCameraIds = currentVisibleCameras.Where(c => c.ServerId == server.ServerId).ToList();
                if (!serverIdToVisibleCameras.TryGetValue(server.ServerId, out var previousServerVisibleCameraIds))
                {
                    previousServerVisibleCameraIds = Enumerable.Empty<InstanceId>();
                }

                var previousIds = previousServerVisibleCameraIds.ToList();

                var addedToVisibilityCameras = currentServerVisibleCameraIds.Except(previousIds).Any();
                var removedFromVisibilityCameras = previousIds.Except(currentServerVisibleCameraIds).Any();

                if (addedToVisibilityCameras || removedFromVisibilityCameras)
                {
                    var eventData = CreateEventData("Visibility");
                    currentServerVisibleCameraIds.ForEach(id => eventData.AddDevice(id.ObjectId));
                    SendEventsAsynchronous(server, eventData);
                    // The new set is stored even when SendEventsAsynchronous queued nothing, so
                    // that change is not sent again on later ticks.
                    serverIdToVisibleCameras[server.ServerId] = currentServerVisibleCameraIds;
                }
            }
        }

        private void SendEventsAsynchronous(ICentralServerProxy server, EventData eventData)
        {
            // The event is only queued if the server returns an IEventSubmissionClient for this
            // service; otherwise it is dropped.
            if (server.GetClient(typeof(IEventSubmissionService)) is IEventSubmissionClient eventSubmissionClient)
            {
                orderedExecution.Add(SendEventsAction, eventSubmissionClient, eventData);
            }
        }

        /// <summary>
        /// Runs from orderedExecution. Critical exceptions are rethrown, while others are logged at
        /// debug level and the event is lost.
        /// </summary>
        private static void SendEventsAction(IEventSubmissionClient eventSubmissionClient, EventData eventData)
        {
            try
            {
                eventSubmissionClient.SendEvent(eventData);
            }
            catch (Exception e)
            {
                if (ExceptionHandler.IsCritical(e))
                {
                    throw;
                }

                Logger.Debug(DbgmsgFailToSendEvent, e);
            }
        }

        /// <summary>
        /// Gets a list of instance ids of cameras that are visible.
        /// </summary>
        /// <param name="cameoSpacesToSearch">Collection of camera spaces to search</param>
        /// <returns>A list of ids of all the cameras that are visible.</returns>
        private static List<InstanceId> GetIdsOfCurrentVisibleCameras(IEnumerable<ICameoSpace> cameoSpacesToSearch)
        {
            var currentVisibleCameras = new List<InstanceId>();
            foreach (var cameoSpace in cameoSpacesToSearch)
            {
                foreach (var cameo in cameoSpace.Cameos)
                {
                    var videoContent = cameo.Content as IVideoCameoContent;
                    // Only cameos with video content that are currently Visible count; cameos
                    // holding other content are skipped.
                    if(videoContent != null && cameo.Visible)
                        currentVisibleCameras.Add(videoContent.Camera.InstanceId);
                }
            }

            // remove duplicates (e.g. a camera that is shown in the alarm camera space as well)
            return currentVisibleCameras.Distinct().ToList();
        }

        /// <summary>
        /// EventTime is taken in UTC when the event data is built, not when it is sent.
        /// </summary>
        private EventData CreateEventData(string eventTypeName)
        {
            return new EventData
            {
                EventTypeName = eventTypeName,
                EventTime = DateTime.UtcNow,
                UserName = userName,
                GroupId = groupId,
            };
        }

        /// <summary>
        /// Throws InvalidOperationException rather than returning null when the main server has no
        /// operator client user profile.
        /// </summary>
        private IUserProfile UserData
        {
            get
            {
                var userProfile = centralServerManager.MainServer.OperatorClientUserProfile;
                if (userProfile == null)
                {
                    throw new InvalidOperationException("The UserProfile returned by the CentralServerProxy was null.");
                }
                return userProfile;
            }
        }
    }
}
