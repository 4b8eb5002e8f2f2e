/*
 * Connects event handling to scriptlets: before actions run, event scripts from the device index
 * are compiled into a shared script engine bound to the local server API, and any failure is
 * reported as one system error. Each event setting that names a schedule and a scriptlet yields an
 * action holding a "Class.Name" method name and that setting's schedule. Performing an action
 * packs the event's member name, device, time and log data into an EventData and starts the method
 * through the engine. Cleanup removes the API's receivers and clears the engine, so preparation
 * must run again before further actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Server.DataStorage.DataObjects;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using log4net;
using Ixdalin.Vms.ServerSDK;

namespace Ixdalin.Vms.Server
{
    internal class ScriptActor : IEventActor
    {

        #region Members

        /// <summary>
        /// Holds compiled scripts from PrepareForPerformingActions until
        /// CleanUpAfterPerformingActions; PerformAction resolves method names against it.
        /// </summary>
        private readonly ScriptEngine scriptEngine = new ScriptEngine();
        private readonly ILog logger = LogManager.GetLogger(typeof (ScriptActor));
        private readonly LocalServerApi api;

        #endregion

        #region Constructors

        public ScriptActor(IServerApi serverApi)
        {
            // Only a LocalServerApi is accepted because scripts are loaded against it and
            // PerformAction uses its DeviceManager; null or any other implementation throws.
            api = serverApi as LocalServerApi;

            if (api == null)
            {
                throw new ArgumentException("Not null LocalServerApi object is expected.", "serverApi");
            }
        }

        #endregion

        public void LoadConfiguration()
        {
            // Nothing to do
        }

        public void CleanUpAfterPerformingActions()
        {
            // Undoes preparation by dropping the receivers registered on the API and all loaded
            // scripts.
            api.RemoveAllReceiver();
            scriptEngine.Clear();
        }
        
        public void PrepareForPerformingActions()
        {
            IEnumerable<IScriptData> scripts = 
                ServiceProvider.GetObject<IDeviceIndex>().Scripts;

            // One flag covers every script, so several failures still produce a single system
            // error.
            bool allScriptsCorrectlyLoaded = true;

            foreach (IScriptData scriptRepositoryData in scripts)
            {
                try
                {
                    // Scripts of any other type are skipped and do not affect the flag.
                    if (scriptRepositoryData.ScriptType != ScriptType.Event)
                    {
                        continue;
                    }
                    // A false return and an exception both count as failure; only the exception
                    // path logs the script name.
                    if (! scriptEngine.LoadScript(new Script(scriptRepositoryData.ScriptType, 
                                scriptRepositoryData.ScriptCode, 
                                scriptRepositoryData.ScriptLanguage,
                                    scriptRepositoryData.ReferencedAssemblies), api))
                    {
                        allScriptsCorrectlyLoaded = false;
                    }
                    break;
                }
                catch (Exception)
                {
                    logger.ErrorFormat("Compilation of script {0} failed", scriptRepositoryData.ScriptName);
                    allScriptsCorrectlyLoaded = false;
                }
            }

            if (!allScriptsCorrectlyLoaded)
            {
                ServiceProvider.GetObject<IEventManagerLocal>().SendSystemError(Resources.ScriptletCompilationError);
            }
        }

        public ICollection<IEventAction> GetActions(IEventSettingItemData eventSetting, IAlarmSettingItemData alarmSetting, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList)
        {
            List<IEventAction> actions = new List<IEventAction>();

            // An empty schedule id means no scriptlet action, and the list comes back empty rather
            // than null.
            if (eventSetting.ScriptScheduleId != Guid.Empty)
            {
                ObjectRepository.Packages.EventsAndAlarms.ScriptletObject referencedScrlet = eventSetting.ReferencedScriptlet;
                // Both the class and the display name must be non-blank, since together they form
                // the method name.
                if (eventSetting.ReferencedScriptlet != null
                    && referencedScrlet.DisplayName != null
                    && referencedScrlet.DisplayName.Trim().Length > 0
                    && referencedScrlet.ScriptletClass != null
                    && referencedScrlet.ScriptletClass.Trim().Length > 0)
                {
                    // Example: class "Alerts" and display name "OnMotion" give "Alerts.OnMotion",
                    // which the engine resolves at execution.
                    string methodName = referencedScrlet.ScriptletClass + "." + referencedScrlet.DisplayName;
                    Guid scheduleGuid = eventSetting.ScriptScheduleId;
                    // The indexer throws KeyNotFoundException if the schedule id is not a key of
                    // scheduleDeviceList.
                    actions.Add(new ScriptAction(methodName, scheduleDeviceList[scheduleGuid],
                        eventSetting.Id, dataCondition));
                }
            }
            return actions;
        }

        public ICollection<IEventAction> GetActions(IEventSettingItemData eventSettingData, IAlarmSettingItemData alarmSettingData, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList, string eventTypeId, Guid deviceId)
        {
            // Event type id and device id do not change which action is built.
            return GetActions(eventSettingData, alarmSettingData, dataCondition, scheduleDeviceList);
        }

        public bool PerformAction(IEventAction action, EventCall ec, IEvent ev)
        {
            ScriptAction scriptAction = action as ScriptAction;
            // False tells the caller the action belongs to another actor.
            if (scriptAction == null)
            {
                return false;
            }

            LogContainer logContainer = ec.LogContainer;

            // A new dictionary is built, so the state entries added below do not change the log
            // container; a missing container gives an empty one.
            Dictionary<string, string> logData = logContainer != null ? logContainer.AllData.ToDictionary(item => item.Key, item => item.Value) : new Dictionary<string, string>();

            var stateEvent = ev as IStateChangedEvent;

            if (stateEvent != null)
            {
                if (stateEvent.OldState != null)
                {
                    logData.Add("OldState", stateEvent.OldState.ToString());
                }
                if (stateEvent.NewState != null)
                {
                    logData.Add("NewState", stateEvent.NewState.ToString());
                }
            }

            // The device object comes from the device manager by the event's device id, while the
            // name is taken from the event itself.
            EventData data = new EventData(ev.ObjectRepositoryMemberName, api.DeviceManager.GetDeviceById(ev.Device.Id), ev.Device.Name, ev.TimeUtc, logData);

            // An engine failure is reported as a system error naming the method, yet true is still
            // returned because the action was handled here.
            if (!scriptEngine.BeginInvokeScriptMethod(scriptAction.MethodName, new object[] { data }))
            {
                ServiceProvider.GetObject<IEventManagerLocal>().SendSystemError(string.Format(Resources.ScriptletExecutionFailed, scriptAction.MethodName));
            }

            return true;
        }

    }

    /// <summary>
    /// Carries the scriptlet method name alongside the schedule, event setting id and data
    /// condition kept by EventAction.
    /// </summary>
    internal class ScriptAction : EventAction
    {
        private readonly string methodName;

        public ScriptAction(string methodName, ISchedule scheduleDevice, Guid eventSettingId, IEventDataCondition dataCondition)
            : base(scheduleDevice, eventSettingId, dataCondition)
        {
            this.methodName = methodName;

        }

        #region Properties

        public string MethodName
        {
            get { return methodName; }
        }

        #endregion


    }
}
