/*
 * Keeps a script engine for each central server that defines scriptlet scripts, and runs each
 * scriptlet on the engine of its own server. The main server's engine is built once at
 * construction and held apart from the others. Engines for servers reported later through the
 * ServerAdded event go into a dictionary keyed by server id. Each engine compiles that server's
 * scriptlet scripts against a LocalClientApi bound to the server's object broker. Running a
 * scriptlet picks the engine, writes a logbook entry and invokes the method by class and name, and
 * DisposeScriptlets clears every engine.
 */
using System;
using System.Collections.Concurrent;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.SDK.SharedSDK;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.ClientSDK;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObjectRepository.Packages.EventsAndAlarms;
using ScriptType = Ixdalin.Vms.Core.ScriptType;

namespace Ixdalin.Vms.Client.OpClient.ClientScripts.Imp
{
    internal class ClientScriptManager : IClientScriptManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (ClientScriptManager));
        private readonly IObjectBroker multiSiteBroker;
        private readonly ICentralServerManager centralServerManager;
        private readonly IObjectStateTable objectStateTable;
        private readonly IMultisiteConnectionMonitor connectionMonitor;
        private readonly ITimeZoneService timeZoneService;
        private readonly ICameoSequenceDiscoveryService cameoSequenceDiscoveryService;
        private readonly IDomeService domeService;
        private readonly IDateTimeProvider dateTimeProvider;
        private readonly IScheduleStateTransitionAccessor scheduleStateTransitionAccessor;
        private readonly IUserPermissions userPermissions;
        /// <summary>
        /// Engines for servers announced through ServerAdded, keyed by server id. A server with no
        /// scriptlet scripts gets no entry, so a lookup for it finds nothing.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ScriptEngine> scriptEngines = new ConcurrentDictionary<Guid, ScriptEngine>();
        /// <summary>
        /// Engine for the main server, filled by Initialize. It stays null when the main server
        /// defines no scriptlet scripts.
        /// </summary>
        private ScriptEngine mainServerScriptEngine;

        private ILogbookWriter LogbookWriter { get; }

        public ClientScriptManager(ILogbookWriter logbookWriter, IObjectBroker multiSiteBroker, ICentralServerManager centralServerManager, ServerSdkServiceHost serverSdkServiceHost, OpClientSdkServiceHost opClientSdkServiceHost, IObjectStateTable objectStateTable, IMultisiteConnectionMonitor connectionMonitor, ITimeZoneService timeZoneService, ICameoSequenceDiscoveryService cameoSequenceDiscoveryService, IDomeService domeService, IDateTimeProvider dateTimeProvider, IScheduleStateTransitionAccessor scheduleStateTransitionAccessor, IUserPermissions userPermissions)
        {
            LogbookWriter = logbookWriter;
            this.multiSiteBroker = multiSiteBroker;
            this.centralServerManager = centralServerManager;
            this.objectStateTable = objectStateTable;
            this.connectionMonitor = connectionMonitor;
            this.timeZoneService = timeZoneService;
            this.cameoSequenceDiscoveryService = cameoSequenceDiscoveryService;
            this.domeService = domeService;
            this.dateTimeProvider = dateTimeProvider;
            this.scheduleStateTransitionAccessor = scheduleStateTransitionAccessor;
            this.userPermissions = userPermissions;

            // Subscribing here, before Initialize runs, means every server added from now on gets
            // its own engine next to the main server one.
            this.centralServerManager.ServerAdded += CentralServerManager_ServerAdded;

            Initialize();
        }

        private void Initialize()
        {
            var mainServerObjectBroker = centralServerManager.MainServer.GetClient<IObjectBroker>();
            var serverId = centralServerManager.MainServerId;
            // Null comes back when the main server has no scriptlet scripts, and
            // mainServerScriptEngine is then left null.
            var scriptEngine = CreateScriptEngineForServer(mainServerObjectBroker, serverId); 
            if (scriptEngine != null)
                mainServerScriptEngine = scriptEngine;
        }

        private void CentralServerManager_ServerAdded(object sender, ServerAddedEventArgs e)
        {
            var objectBroker = e.ServerProxy.GetClient<IObjectBroker>();
            var serverId = e.ServerProxy.ServerId;
            if (objectBroker != null)
            {
                var scriptEngine = CreateScriptEngineForServer(objectBroker, serverId);
                // TryAdd fails when an engine is already stored under the same server id. The
                // first engine is kept, and the new one is only logged and dropped.
                if (scriptEngine != null && !scriptEngines.TryAdd(serverId, scriptEngine))
                    Logger.ErrorFormat("Failed to add scriptEngine for serverId {0} to ScriptEngine-Dictionary", serverId);
            }
        }

        /// <summary>
        /// Builds an engine only when at least one ScriptObject on the server is a scriptlet;
        /// otherwise it returns null and no LocalClientApi is made. Other script types are skipped.
        /// Each scriptlet script is loaded on its own. One that fails to compile shows an error box
        /// naming the server, but the rest still load and the engine is still returned.
        /// </summary>
        private ScriptEngine CreateScriptEngineForServer(IObjectBroker objectBroker, Guid serverId)
        {
            // ToArray reads the objects once, so the Any check and the loop below go over the same
            // set.
            var scriptObjects = objectBroker.GetAllObjects<ScriptObject>().ToArray();
            var hasScriptletsDefined = scriptObjects.Any(scriptObj => scriptObj.ScriptType == ScriptType.Scriptlet);

            if (!hasScriptletsDefined)
                return null;

            var scriptEngine = new ScriptEngine();

            LocalClientApi localClientApi = CreateLocalClientApi(objectBroker, serverId);

            foreach (var scriptObject in scriptObjects)
            {
                if (scriptObject.ScriptType == ScriptType.Scriptlet)
                {
                    var script = new Script(scriptObject.ScriptType, scriptObject.ScriptCode, scriptObject.ScriptLanguage, scriptObject.ReferencedAssemblies);
                    if (!scriptEngine.LoadScript(script, localClientApi))
                        MessageBox.Show(
                            string.Format(Resources.CompilationError, centralServerManager.GetServerName(serverId)),
                            Resources.CompilationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return scriptEngine;
        }

        private LocalClientApi CreateLocalClientApi(IObjectBroker objectBroker, Guid serverId)
        {
            // Each engine gets its own API bound to the broker and id of its server, while the
            // multisite broker and the other services are shared by all engines.
            return new LocalClientApi(
                objectBroker, 
                serverId, 
                multiSiteBroker, 
                centralServerManager,
                objectStateTable, 
                connectionMonitor, 
                timeZoneService, 
                cameoSequenceDiscoveryService,
                domeService, 
                dateTimeProvider, 
                scheduleStateTransitionAccessor, 
                userPermissions);
        }

        /// <summary>
        /// Resolves the id through the multisite broker and returns false when nothing is found or
        /// the object is not a ScriptletObject. It returns true once the run is handed to the
        /// overload below, even if that overload then logs that no engine exists or that the
        /// invocation failed.
        /// </summary>
        public bool ExecuteScriptlet(InstanceId scriptletObjectId)
        {
            var scriptletObject = multiSiteBroker.GetObjectById(scriptletObjectId.ObjectId, scriptletObjectId.ServerId) as ScriptletObject;
            if (scriptletObject == null)
                return false;

            ExecuteScriptlet(scriptletObject);
            return true;
        }

      
        /// <summary>
        /// Failures are logged, not thrown: a null scriptlet is ignored, and any exception during
        /// lookup or invocation goes to the log.
        /// </summary>
        public void ExecuteScriptlet(ScriptletObject scriptlet, bool executeOnMainServer = false)
        {
            if (scriptlet == null)
                return;

            try
            {
                ScriptEngine scriptEngine;

                // && binds tighter than ||, so the main engine is used when executeOnMainServer is
                // set, or when there are no network servers and the scriptlet belongs to the main
                // server. Example: with executeOnMainServer false, NetworkServerCount 2 and a
                // scriptlet from the main server, the dictionary is searched instead. It finds
                // nothing unless ServerAdded stored an engine under the main server's id.
                if (executeOnMainServer || centralServerManager.NetworkServerCount == 0 && scriptlet.ServerId == centralServerManager.MainServerId)
                    scriptEngine = mainServerScriptEngine;
                else
                    scriptEngines.TryGetValue(scriptlet.ServerId, out scriptEngine);

                if (scriptEngine == null)
                {
                    Logger.ErrorFormat("There is no script engine for a scriptlet: {0} from a server {1}", scriptlet.DisplayName, scriptlet.ServerId);
                    return;
                }

                // The engine method is addressed as class then name; for example, class Alarms
                // with display name Open gives "Alarms.Open".
                var fullName = scriptlet.ScriptletClass + "." + scriptlet.DisplayName; // display name is the function name for script object
                // The logbook entry is written before the invocation, so it is recorded even when
                // the invocation below fails.
                LogbookWriter.ExecuteScript(scriptlet.ServerId, scriptlet.Id, fullName);

                if (!scriptEngine.BeginInvokeScriptMethod(fullName, null))
                    Logger.ErrorFormat("Could not execute scriptlet '{0}' from server '{1}'", scriptlet.DisplayName, scriptlet.ServerId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Clears the main engine first and then each per-server engine. An exception stops the
        /// remaining clears, is logged, and is rethrown only when ExceptionHandler.IsCritical says
        /// so.
        /// </summary>
        public void DisposeScriptlets()
        {
            try
            {
                mainServerScriptEngine?.Clear();
                foreach (var keyValuePair in scriptEngines)
                {
                    var scriptEngine = keyValuePair.Value;
                    Logger.InfoFormat("Disposing client script class from server with id {0}", keyValuePair.Key);
                    scriptEngine.Clear();
                }      
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
                if (ExceptionHandler.IsCritical(ex))
                    throw;
            }
        }
    }
}
