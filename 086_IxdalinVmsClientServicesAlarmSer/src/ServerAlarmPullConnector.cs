/*
 * Keeps one alarm callback subscribed on each central server whose config is available while the
 * application is started, and drops all subscriptions once its status reads Stopped. Resyncs run
 * on the application's Started and Stopping events and when a server connection leaves
 * NotConnected. They hold a lock on the subscribed-proxy set, so a proxy is subscribed at most
 * once. Non-empty alarm batches from any server are serialized under a second lock and passed to a
 * DispatchingAlarmSink created on first use from the constructor's arguments.
 */
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Frontend.OpClient.Wcf.CentralServerServices.Alarms;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    class ServerAlarmPullConnector
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerAlarmPullConnector));
        /// <summary>
        /// Stays null until the first non-empty batch arrives; it is only read under
        /// notificationLock, so it is built once.
        /// </summary>
        private Services.AlarmService.IRemotingAlarmSinkOpCl sink;
        private readonly IApplication application;
        private readonly ICentralServerManager centralServerManager;
        /// <summary>
        /// Passed unchanged to the sink and not checked here.
        /// </summary>
        private readonly int maxSize;
        private readonly IAlarmProcessor alarmProcessor;
        private readonly IAlarmsObsolete alarmsObsolete;
        /// <summary>
        /// Holds the proxies whose pull client accepted OnAlarmRaised, and doubles as the lock
        /// object for subscription changes.
        /// </summary>
        private readonly HashSet<ICentralServerProxy> subscribedServerProxies = new HashSet<ICentralServerProxy>();
        private readonly object notificationLock = new object();

        internal ServerAlarmPullConnector(IApplication application, ICentralServerManager centralServerManager, int maxSize, IAlarmProcessor alarmProcessor, IAlarmsObsolete alarmsObsolete)
        {
            ArgumentGuard.VerifyNullObject(application, "application");
            ArgumentGuard.VerifyNullObject(centralServerManager, "centralServerManager");
            ArgumentGuard.VerifyNullObject(alarmProcessor, "alarmProcessor");
            ArgumentGuard.VerifyNullObject(alarmsObsolete, "alarmsObsolete");

            this.maxSize = maxSize;
            this.alarmProcessor = alarmProcessor;
            this.alarmsObsolete = alarmsObsolete;
            this.application = application;
            this.centralServerManager = centralServerManager;
            this.application.Started += (sender, args) => UpdateSubscriptions();
            this.application.Stopping += (sender, args) => UpdateSubscriptions();
            this.centralServerManager.AnyServerConnectionStateChanged += new EventHandler<ServerConnectionStateChangedEventArgs>(OnServerConnectionChanged);
        }

        private Services.AlarmService.IRemotingAlarmSinkOpCl AlarmSink
        {
            get
            {
                return sink ?? (sink = new DispatchingAlarmSink(maxSize, alarmProcessor, application, alarmsObsolete));
            }
        }

        private void OnServerConnectionChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only transitions out of NotConnected trigger a resync, such as a server coming
            // online; a drop to NotConnected leaves its proxy in the set.
            if (e.OldState == ServerConnectionState.NotConnected)
            {
                UpdateSubscriptions();
            }
        }

        private void UpdateSubscriptions()
        {
            try
            {
                lock (subscribedServerProxies)
                {
                    // Statuses other than Started and Stopped leave subscriptions unchanged.
                    switch (application.Status)
                    {
                        case ApplicationStatus.Started:
                            foreach (var serverProxy in centralServerManager.AllServersWithAvailableConfig)
                            {
                                // Skipping known proxies means repeated calls add only newly
                                // available servers.
                                if (!subscribedServerProxies.Contains(serverProxy))
                                {
                                    IAlarmPullClient client = serverProxy.GetClient<IAlarmPullClient>();
                                    // A proxy without a pull client is not recorded, so it is
                                    // tried again on the next update.
                                    if (client != null)
                                    {
                                        subscribedServerProxies.Add(serverProxy);
                                        client?.Subscribe(OnAlarmRaised);
                                    }
                                }
                            }
                            break;
                        case ApplicationStatus.Stopped:
                            // A proxy whose client is now null is not unsubscribed, but Clear
                            // still drops it from the set.
                            foreach (var serverProxy in subscribedServerProxies)
                            {
                                serverProxy.GetClient<IAlarmPullClient>()?.Unsubscribe(OnAlarmRaised);
                            }
                            subscribedServerProxies.Clear();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends the remaining loop; proxies added before it stay recorded, and
                // only the exception type is logged.
                Logger.Error("Exception in HandleStateChanges " + e.GetType());
            }
        }

        private void OnAlarmRaised(IEnumerable<IAlarmItem> alarms)
        {
            lock (notificationLock)
            {
                // Empty batches are dropped, so they never reach the sink or cause it to be
                // created.
                if (alarms.Any())
                {
                    AlarmSink.OnAlarm(alarms);
                }
            }
        }
    }
}
