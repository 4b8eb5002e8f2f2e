/*
 * Keeps one cache of permission models for each user group and builds each model on first request
 * from data read through DAOs. After that, the same instance is returned to later callers. The
 * provider subscribes to every model it builds and re-raises the model's change notifications
 * through its single UserAccessModelChanged event. Update writes the data of each group in the
 * cache back through seven DAO update calls and logs how many rows each call affected and how long
 * it took. The Invalidate overloads remove the subscriptions and empty the cache. The
 * parameterless overload also invalidates the DAO provider, so the next Get call reads fresh data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.DataAccessObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.LogicalTree;
using Ixdalin.Vms.Config.UserAccessManagement.Permissions;
using Ixdalin.Vms.Config.UserAccessManagement.ServerAccess;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;

using log4net;

namespace Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab
{
    /// <summary>
    ///     Provides and registers all <see cref="UserAccessModel" />s per user group.
    /// </summary>
    internal class UserAccessModelProvider : IStatefulUserAccessModelProvider
    {
        /// <remarks>PLEASE ACT THREAD-SAFE!</remarks>
        private readonly Dictionary<UserGroupBaseDataObject, ModelRegistry> userGroupModelRegistry = new Dictionary<UserGroupBaseDataObject, ModelRegistry>();
        /// <summary>
        /// One stopwatch is shared by Update and every Get method. Each timed span calls Reset and
        /// then Start, so the reading taken after Stop covers only that span.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Supplies the filter for the camera, logical tree, events-alarms access, decoder and
        /// server access models, each asked for by its own filter interface. The user group
        /// permissions, config permissions and events-alarms tree models are built without a
        /// filter.
        /// </summary>
        private readonly IUserAccessFilterProvider filterProvider;
        /// <summary>
        /// All reads and writes go through DAOs obtained here. The parameterless Invalidate also
        /// calls Invalidate on this provider.
        /// </summary>
        private readonly IStatefulObjectBrokerDAOProvider daoProvider;

        /// <summary>
        /// Read only by LicenseOfflineOpClientFeatureCheck.
        /// </summary>
        private readonly ILicensedFeatureChecker licensedFeatureChecker;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserAccessModelProvider));

        /// <summary>
        /// The three dependencies are stored as given and are not checked.
        /// </summary>
        internal UserAccessModelProvider(IUserAccessFilterProvider filterProvider,
                                         IStatefulObjectBrokerDAOProvider daoProvider, ILicensedFeatureChecker featureChecker)
        {
            this.filterProvider = filterProvider;
            this.daoProvider = daoProvider;
            licensedFeatureChecker = featureChecker;
        }

        /// <seealso cref="IStatefulUserAccessModelProvider.Update" />
        public void Update()
        {
            // Visits only the groups that have a key in the cache. Every Get call with a non-null
            // group adds that key before it reads any data, so a group whose model build failed is
            // still visited here.
            foreach (UserGroupBaseDataObject userGroupBaseDataObject in userGroupModelRegistry.Keys)
            {
                // The DAO is fetched again for each group.
                IUserGroupDAO userGroupDAO = daoProvider.GetDAO<IUserGroupDAO>();

                UserGroupDto userGroupDto = userGroupDAO.FindUserGroup(userGroupBaseDataObject);

                // Despite the "Ticks" in the variable names, each result variable holds
                // ElapsedMilliseconds.
                stopwatch.Reset();
                stopwatch.Start();
                // The seven writes run in a fixed order: directive, logical tree objects, camera
                // directives, event type permissions, decoder channels, server access list, config
                // permissions. If one throws, the later writes for this group, the remaining
                // groups and the log line are all skipped.
                int rowsAffectedUpdateDirective = userGroupDAO.UpdateDirective(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksUpdateDirective = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                int rowsAffectedUpdateAuthorizationLogicalTree = userGroupDAO.UpdateLogicalTreeAuthorizedObjects(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksLogicalTree = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                // This call goes through the concrete UserGroupDAO class, so the DAO handed out
                // must be that class or a subclass; otherwise the cast throws
                // InvalidCastException.
                int rowsAffectedUpdateCameraDirective = ((UserGroupDAO)userGroupDAO).UpdateCameraDirectiveObjects(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksCameraDirectives = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                int rowsAffectedUpdateEventTypePermissions = userGroupDAO.UpdateEventTypePermissions(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksEventPermissions = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                int rowsAffectedUpdateDecoderChannelsAuthorizedObjects = userGroupDAO.UpdateDecoderChannelAuthorizedObjects(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksDecoderChannels = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                int rowsAffectedUpdateServerAccessList = userGroupDAO.UpdateServerAccessList(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksServerAccess = stopwatch.ElapsedMilliseconds;

                stopwatch.Reset();
                stopwatch.Start();
                int rowsAffectedUpdateConfigPermissionsDirective = userGroupDAO.UpdateConfigPermissionsDirective(userGroupDto);
                stopwatch.Stop();
                long resultUpdateTicksConfigPermissions = stopwatch.ElapsedMilliseconds;

                // Writes one info line per group. The row count and milliseconds of each write
                // appear in the same order as the calls above.
                Logger.InfoFormat("Duration Result for updated User Group: " +
                                  "'{0}': Directive: {1} ({2} ms) / AuthLogTreeNodes: {3} ({4} ms) / CameraDirectives: {5} ({6} ms) / EventPermiss: {7} ({8} ms) / AuthDecoderChannels: {9} ({10} ms) / ServerAccessList: {11} ({12} ms)ConfigPermissions: {13} ({14} ms)",
                                  userGroupBaseDataObject.DisplayName,
                                  rowsAffectedUpdateDirective, resultUpdateTicksUpdateDirective,
                                  rowsAffectedUpdateAuthorizationLogicalTree, resultUpdateTicksLogicalTree,
                                  rowsAffectedUpdateCameraDirective, resultUpdateTicksCameraDirectives,
                                  rowsAffectedUpdateEventTypePermissions, resultUpdateTicksEventPermissions,
                                  rowsAffectedUpdateDecoderChannelsAuthorizedObjects, resultUpdateTicksDecoderChannels,
                                  rowsAffectedUpdateServerAccessList, resultUpdateTicksServerAccess,
                                  rowsAffectedUpdateConfigPermissionsDirective, resultUpdateTicksConfigPermissions);
            }
        }

        /// <seealso cref="IStatefulUserAccessModelProvider.Invalidate" />
        public void Invalidate()
        {
            // Each model's handler is detached first, so models dropped from the cache no longer
            // raise UserAccessModelChanged.
            foreach (UserGroupBaseDataObject userGroupBaseDataObject in userGroupModelRegistry.Keys)
            {
                // Models returns a new list built from the registry, so the loop does not
                // enumerate the registry itself.
                foreach (IUserAccessModel userAccessModel in userGroupModelRegistry[userGroupBaseDataObject].Models)
                {
                    userAccessModel.ModelDataChanged -= OnModelDataChanged;
                    Logger.InfoFormat("Invalidated: {0}", userAccessModel);
                }

                // The group's registry is emptied as well as being dropped from the dictionary
                // below.
                userGroupModelRegistry[userGroupBaseDataObject].Clear();
            }

            userGroupModelRegistry.Clear();

            // Runs after the cache is empty, so the next Get call rebuilds its model from DAO data
            // read anew.
            daoProvider.Invalidate();
        }

        /// <seealso cref="IStatefulUserAccessModelProvider.Invalidate" />
        public void Invalidate(UserGroupBaseDataObject userGroupDataObject)
        {
            // A group that has no key in the cache is ignored. This overload leaves the DAO
            // provider untouched.
            if (!userGroupModelRegistry.ContainsKey(userGroupDataObject))
            {
                return;
            }

            foreach (IUserAccessModel userAccessModel in userGroupModelRegistry[userGroupDataObject].Models)
            {
                userAccessModel.ModelDataChanged -= OnModelDataChanged;
                Logger.InfoFormat("Invalidated: {0}", userAccessModel);
            }

            userGroupModelRegistry.Remove(userGroupDataObject);
        }

        /// <seealso cref="IUserAccessModelProvider.LicenseOfflineOpClientFeatureCheck" />
        public bool LicenseOfflineOpClientFeatureCheck()
        {
            // Delegates the check to FeatureStatusVerifcation.CheckTypeOfflineOpClientOnly,
            // passing the injected checker.
            return FeatureStatusVerifcation.CheckTypeOfflineOpClientOnly.IsFeatureLicensed(licensedFeatureChecker);
        }

        /// <seealso cref="IUserAccessModelProvider" />
        /// <remarks>Protects against double registration.</remarks>
        public event EventHandler<ModelChangedEventArgs> UserAccessModelChanged
        {
            // A handler is refused when its Target equals the Target of any handler already added.
            // So a second handler from the same object is ignored even if it names another method.
            // Static handlers have a null Target, so once one static handler is added, later
            // static handlers are ignored.
            add
            {
                if (ModelDataChanged != null)
                {
                    foreach (Delegate handler in ModelDataChanged.GetInvocationList())
                    {
                        if (handler.Target == value.Target)
                        {
                            return;
                        }
                    }
                }

                ModelDataChanged += value;
            }
            remove
            {
                // Removal is not checked. Removing a handler that was never added leaves the list
                // unchanged.
                ModelDataChanged -= value;
            }
        }

        /// <summary>
        /// Backing event for UserAccessModelChanged. OnModelDataChanged raises it with the provider
        /// as the sender.
        /// </summary>
        private event EventHandler<ModelChangedEventArgs> ModelDataChanged;

        /// <seealso cref="IUserAccessModelProvider" />
        public ILogicalTreeAuthorizationModel GetLogicalTreeAuthorizationModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            // Every Get method follows the same pattern. It rejects a null group, makes sure the
            // group has a registry, returns the cached model if there is one, and otherwise
            // builds, subscribes, registers, times and logs a new model.
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                // The registry is created before any DAO read, so a failed build still leaves an
                // empty registry for this group.
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            ILogicalTreeAuthorizationModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            // The single-model TryGet is used. It succeeds only when exactly one model is stored
            // under ILogicalTreeAuthorizationModel.
            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            // The measured time covers the DAO reads, model construction and registration, but not
            // the cache lookup.
            stopwatch.Reset();
            stopwatch.Start();

            UserGroupDto userGroupDto = daoProvider.GetDAO<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);
            // The return value is discarded. Only userGroupDto and the tree root fetched next are
            // passed to the model.
            daoProvider.GetDAO<IUserGroupDAO>().RetrieveLogicalTreeAuthorizedObjects(userGroupDto);

            LogicalTreeNodeRootDto logicalTreeNodeRootDto = daoProvider.GetDAO<ILogicalTreeDAO>().FindLogicalTreeNodeRoot();
            model = new LogicalTreeAuthorizationModel(logicalTreeNodeRootDto, userGroupDto, filterProvider.GetUserAccessModelFilter<ILogicalTreeAuthorizationModelFilter>());
            // This subscription is how model changes reach UserAccessModelChanged. Both Invalidate
            // overloads remove it.
            model.ModelDataChanged += OnModelDataChanged;

            // T is inferred from the variable's declared interface type. So the registry key is
            // ILogicalTreeAuthorizationModel, the same type TryGet looks up, and not the model's
            // runtime class.
            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public ICameraPermissionsModel GetCameraPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            ICameraPermissionsModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            stopwatch.Reset();
            stopwatch.Start();

            UserGroupDto userGroupDto = daoProvider.GetDAO<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);
            // Camera directives and then the logical tree objects are loaded for the user group.
            // Neither return value is kept.
            daoProvider.GetDAO<IUserGroupDAO>().RetrieveCameraDirectiveObjects(userGroupDto);
            daoProvider.GetDAO<IUserGroupDAO>().RetrieveLogicalTreeAuthorizedObjects(userGroupDto);

            LogicalTreeNodeRootDto logicalTreeNodeRootDto = daoProvider.GetDAO<ILogicalTreeDAO>().FindLogicalTreeNodeRoot();
            ICollection<LogicalTreeNodeDto> allLogicalTreeNodes = new List<LogicalTreeNodeDto>();
            // Flattens the tree into a list of every node except the root. The camera model
            // receives this flat list, not the root.
            CollectChildrenRecursive(logicalTreeNodeRootDto, allLogicalTreeNodes);
            model = new CameraPermissionsModel(allLogicalTreeNodes, userGroupDto, filterProvider.GetUserAccessModelFilter<ICameraPermissionsModelFilter>());
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IEventsAlarmsAccessModel GetEventsAlarmsAccessModel(UserGroupBaseDataObject userGroupBaseDataObject, EventTypeDataObject eventTypeDataObject)
        {
            // Both arguments are required. Models of this kind are cached per pair of user group
            // and event type rather than one per group.
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (eventTypeDataObject == null)
            {
                throw new ArgumentNullException("eventTypeDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            // Both DTOs are fetched before the cache lookup, on every call, because the lookup
            // compares cached models against them.
            UserGroupDto userGroupDto = daoProvider.GetDAO<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);
            EventTypeDto eventTypeDto = daoProvider.GetDAO<IEventTypeDAO>().FindEventType(eventTypeDataObject);

            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            ICollection<IEventsAlarmsAccessModel> collectionOfAccessModels;
            // The collection TryGet is used here, because this group may hold several
            // events-alarms access models, one per event type.
            if (modelRegistry.TryGet(out collectionOfAccessModels))
            {
                foreach (IEventsAlarmsAccessModel eventsAlarmsAccessModel in collectionOfAccessModels)
                {
                    // For classes without an overloaded ==, this is reference equality. A cache
                    // hit then needs the DAOs to return the same DTO instances the cached model
                    // already holds; otherwise a new model is built and registered next to the old
                    // one.
                    if (eventsAlarmsAccessModel.UserGroup == userGroupDto && eventsAlarmsAccessModel.EventType == eventTypeDto)
                    {
                        return eventsAlarmsAccessModel;
                    }
                }
            }

            stopwatch.Reset();
            stopwatch.Start();

            daoProvider.GetDAO<IUserGroupDAO>().RetrieveEventTypePermissions(userGroupDto);
            IEventTypeDevicesDAO eventTypeDevicesDao = daoProvider.GetDAO<IEventTypeDevicesDAO>();
            // Devices are looked up by the event type's id together with its device system type.
            ICollection<CoreDto> deviceCoreDtos = eventTypeDevicesDao.FindDevices(eventTypeDto.EventTypeId, eventTypeDto.DeviceSystemType);

            IEventsAlarmsAccessModel model = new EventsAlarmsAccessModel(deviceCoreDtos, userGroupDto, eventTypeDto, filterProvider.GetUserAccessModelFilter<IEventsAlarmsAccessModelFilter>());
            model.ModelDataChanged += OnModelDataChanged;

            // Adds one more entry under IEventsAlarmsAccessModel. Once there are two, the
            // single-model TryGet would return false for this type, which is why the lookup above
            // uses the collection overload.
            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IEventsAlarmsTreeModel GetEventsAlarmsTreeModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            // Unlike most other Get methods, this one reads the user group before the cache check,
            // so a cache hit still costs a DAO call.
            UserGroupDto userGroupDto = daoProvider.GetDAO<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);

            IEventsAlarmsTreeModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            stopwatch.Reset();
            stopwatch.Start();

            daoProvider.GetDAO<IUserGroupDAO>().RetrieveEventTypePermissions(userGroupDto);
            // The model receives the event type DAO itself, not a list of event types or a filter.
            model = new EventsAlarmsTreeModel(userGroupDto, daoProvider.GetDAO<IEventTypeDAO>());
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IDecoderPermissionsModel GetDecoderPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            IDecoderPermissionsModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            if (modelRegistry.TryGet(out model))
            {
                return model; 
            }

            stopwatch.Reset();
            stopwatch.Start();

            // Dao<T> is shorthand for daoProvider.GetDAO<T>. These calls behave the same as the
            // longer form used in the methods above.
            UserGroupDto userGroupDto = Dao<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);
            Dao<IUserGroupDAO>().RetrieveDecoderChannelAuthorizedObjects(userGroupDto);

            // All decoder channels and analog monitor groups are passed to the model. The channels
            // authorized for the group are loaded onto the DTO above.
            ICollection<DecoderChannelDto> allDecoderChannels = Dao<IDecoderChannelDAO>().FindAllDecoderChannels();
            ICollection<AnalogMonitorGroupDto> allAnalogMonitorGroups = Dao<IAnalogMonitorGroupDAO>().FindAllAnalogMonitorGroups();

            model = new DecoderPermissionsModel(userGroupDto, allDecoderChannels, allAnalogMonitorGroups, filterProvider.GetUserAccessModelFilter<IDecoderPermissionsModelFilter>());
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IUserGroupPermissionsModel GetUserGroupPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            IUserGroupPermissionsModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            stopwatch.Reset();
            stopwatch.Start();

            // Only the user group DTO is needed. This model takes no filter and no additional
            // data.
            UserGroupDto userGroupDto = Dao<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);

            model = new UserGroupPermissionsModel(userGroupDto);
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IConfigPermissionsModel GetConfigPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            IConfigPermissionsModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];

            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            stopwatch.Reset();
            stopwatch.Start();

            UserGroupDto userGroupDto = Dao<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);

            // The config directive is looked up by the group data object itself, not by the DTO
            // retrieved just above.
            ConfigPermissionsDirectiveObject configPermissionsDirectiveObject = Dao<IConfigPermissionsDirectiveDAO>().FindConfigPermissionsDirectiveObject(userGroupBaseDataObject);

            model = new ConfigPermissionsModel(userGroupDto, configPermissionsDirectiveObject);
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <seealso cref="IUserAccessModelProvider" />
        public IServerAccessModel GetServerAccessModel(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (!userGroupModelRegistry.ContainsKey(userGroupBaseDataObject))
            {
                userGroupModelRegistry[userGroupBaseDataObject] = new ModelRegistry();
            }

            IServerAccessModel model;
            ModelRegistry modelRegistry = userGroupModelRegistry[userGroupBaseDataObject];
            if (modelRegistry.TryGet(out model))
            {
                return model;
            }

            stopwatch.Reset();
            stopwatch.Start();

            UserGroupDto userGroupDto = Dao<IUserGroupDAO>().RetrieveUserGroup(userGroupBaseDataObject);
            // The group's server access list is requested first, then every server and every
            // server list in the system.
            Dao<IUserGroupDAO>().RetrieveServerAccessList(userGroupDto);

            ICollection<ServerDto> allServers = Dao<IServerDAO>().FindAllServer();
            ICollection<ServerListDto> allServerLists = Dao<IServerListDAO>().FindAllServerList();

            model = new ServerAccessModel(allServers, allServerLists, userGroupDto, filterProvider.GetUserAccessModelFilter<IServerAccessModelFilter>());
            model.ModelDataChanged += OnModelDataChanged;

            modelRegistry.Register(model);

            stopwatch.Stop();

            Logger.InfoFormat("Created: {0}; Duration: [{1}] ms", model, stopwatch.ElapsedMilliseconds);

            return model;
        }

        /// <summary>
        /// Re-raises the change with the provider as sender, so subscribers do not see which model
        /// changed. The null check avoids a NullReferenceException when nobody is subscribed.
        /// </summary>
        private void OnModelDataChanged(object sender, ModelChangedEventArgs e)
        {
            if (ModelDataChanged != null)
            {
                ModelDataChanged(this, e);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, adding each child before its descendants; the start node
        /// itself is not added. For a root with children A (which has child B) and C, the result is
        /// A, B, C.
        /// </summary>
        private static void CollectChildrenRecursive(LogicalTreeNodeDto parent, ICollection<LogicalTreeNodeDto> allChildren)
        {
            foreach (LogicalTreeNodeDto child in parent.Children)
            {
                allChildren.Add(child);
                CollectChildrenRecursive(child, allChildren);
            }
        }

        /// <summary>
        /// One registry exists per user group. It maps the declared model interface type used at
        /// registration to the models stored under it.
        /// </summary>
        private sealed class ModelRegistry
        {
            /// <summary>
            /// The list for a key only grows, through Register. Only Clear removes entries.
            /// </summary>
            private readonly Dictionary<Type, ICollection<IUserAccessModel>> _registry = new Dictionary<Type, ICollection<IUserAccessModel>>();

            public void Clear()
            {
                _registry.Clear();
            }

            /// <remarks>Will only union those results that were registered as distinct models.</remarks>
            public bool TryGet<T>(out T model) where T : IUserAccessModel
            {
                // Returns true only when exactly one model is stored under T. With none, or with
                // two or more, model is set to default(T) and the result is false.
                if (_registry.ContainsKey(typeof(T)))
                {
                    ICollection<IUserAccessModel> userAccessModels = _registry[typeof(T)];

                    if (userAccessModels.Count == 1)
                    {
                        IEnumerator<IUserAccessModel> enumerator = userAccessModels.GetEnumerator();
                        enumerator.MoveNext();
                        // The cast always succeeds, because Register stores only values of T under
                        // the key typeof(T).
                        model = (T)enumerator.Current;

                        return true;
                    }
                }

                model = default(T);
                return false;
            }

            public bool TryGet<T>(out ICollection<T> models) where T : IUserAccessModel
            {
                // A new list is built on every call, so the caller can change it without affecting
                // the registry.
                models = new List<T>();

                if (_registry.ContainsKey(typeof(T)))
                {
                    ICollection<IUserAccessModel> userAccessModels = _registry[typeof(T)];

                    foreach (IUserAccessModel userAccessModel in userAccessModels)
                    {
                        models.Add((T)userAccessModel);
                    }
                }

                // True when at least one model of type T was found. An empty list is returned
                // otherwise.
                if (models.Count > 0)
                {
                    return true;
                }

                return false;
            }

            public void Register<T>(T model) where T : IUserAccessModel
            {
                // Duplicates are not checked. Registering the same instance twice stores it twice,
                // and the single-model TryGet then fails for that type.
                if (!_registry.ContainsKey(typeof(T)))
                {
                    _registry[typeof(T)] = new List<IUserAccessModel>();
                }

                _registry[typeof(T)].Add(model);
            }

            /// <summary>
            /// Returns a new flat list of every model, across all types. Later changes to the
            /// registry do not affect a list already returned.
            /// </summary>
            public IEnumerable<IUserAccessModel> Models
            {
                get
                {
                    List<IUserAccessModel> collectedModels = new List<IUserAccessModel>();

                    foreach (ICollection<IUserAccessModel> models in _registry.Values)
                    {
                        foreach (IUserAccessModel model in models)
                        {
                            collectedModels.Add(model);
                        }
                    }

                    return collectedModels;
                }
            }
        }


        /// <summary>
        /// Shorthand that forwards to the DAO provider, with no caching of its own.
        /// </summary>
        private T Dao<T>()
        {
            return daoProvider.GetDAO<T>();
        }
    }
}
