/*
 * Serves one authenticated WCF session's read-only queries for entities, auxiliary properties,
 * logical tree items, directive denials, client directives, device type descriptions and
 * credential holders. Each query is scoped to the session's user group or permission group.
 * Services come from the static DataAccessServiceHost, and the caller's identity is copied into
 * AuthenticatedSessionInfo when the instance is built. Paged queries use operation tokens: a First
 * method builds a token with Next = 0, CheckOperationToken validates it, a Retrieve method fetches
 * one chunk and returns a new token, and the client passes that token to the matching Next method
 * until IsOperationFinished is true. Invalid input is reported as a
 * FaultException<DataAccessFault> raised by ThrowException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using log4net;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.Access.AcsCommandProxy;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
using Ixdalin.Core.Remote;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService
{
    /// <summary>
    /// Implementation of the IDataAccessService interface.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Single,
        AddressFilterMode = AddressFilterMode.Any)]
    public class DataAccessServiceImpl : ServiceBaseImpl, IDataAccessService, IVersion
    {
        /// <summary>
        /// Used only by GetServerId, to warn when a device has no AcsServer ancestor.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(DataAccessServiceImpl));

        /// <summary>
        /// Upper bound on ChunkSize enforced by every CheckOperationToken overload; it is also the
        /// chunk size that replaces -1 in the logical tree methods.
        /// </summary>
        private const int MaxChunkCount = 500;
        /// <summary>
        /// Cap handed to the cache on each aux property definition query.
        /// </summary>
        private const int MaxAuxPropDefinitions = 1000;
        /// <summary>
        /// GetEntityAuxProps rejects a request with more ids than this.
        /// </summary>
        private const int MaxEntityAuxProps = 100;
        /// <summary>
        /// Serves both as the limit on requested logical numbers and as the chunk size for the
        /// internal paging loop in GetEntitiesByLogicalNumbers.
        /// </summary>
        private const int MaxEntityRetrieval = 1000;
        /// <summary>
        /// Integer values of every EntityTypeAll member, in the order Enum.GetValues yields them.
        /// It is the default type filter for the "All" methods, and its positions form the
        /// EntityTypeIndex space walked by directive denial paging.
        /// </summary>
        private static readonly int[] AllEntityTypes = ((EntityTypeAll[])Enum.GetValues(typeof(EntityTypeAll))).Cast<int>().ToArray();
        /// <summary>
        /// These enum value arrays are built once per process and returned as-is by the matching
        /// Get methods.
        /// </summary>
        private static readonly EntityType[] EntityTypes = ((EntityType[])Enum.GetValues(typeof(EntityType))).ToArray();
        private static readonly RecorderType[] RecorderTypes = ((RecorderType[])Enum.GetValues(typeof(RecorderType))).ToArray();
        private static readonly EncoderFamily[] EncoderFamilies = ((EncoderFamily[])Enum.GetValues(typeof(EncoderFamily))).ToArray();
        private static readonly InputType[] InputTypes = ((InputType[])Enum.GetValues(typeof(InputType))).ToArray();
        private static readonly Directive[] Directives = ((Directive[])Enum.GetValues(typeof(Directive))).ToArray();

        /// <summary>
        /// All service references are read from DataAccessServiceHost in the constructor, so the
        /// host must be set up before any instance is created.
        /// </summary>
        private readonly IDataAccessServiceCacheInternal dataAccessServiceCache;
        private readonly AuthenticatedSessionInfo authenticatedSessionInfo;
        private readonly IAcsControlProxy acsControlProxy;
        private readonly IDeviceIndex deviceIndex;
        private readonly IEventManager eventManager;
        private readonly IMvsConfigurationChecker mvsConfigurationChecker;
        private readonly ILicensedFeatureChecker featureChecker;

        /// <summary>
        /// Scopes most queries, including entity visibility, type lookup by id and the admin check.
        /// </summary>
        internal Guid UserGroupId { get { return authenticatedSessionInfo.FirstUserGroupId; } }
        /// <summary>
        /// Used instead of UserGroupId for denials by entity id and for the default client
        /// directives.
        /// </summary>
        internal Guid PermissionGroupId { get { return authenticatedSessionInfo.PermissionGroupId; } }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataAccessServiceImpl()
            : this(() => WcfAuthenticationData.Current)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataAccessServiceImpl(bool isAuthenticatedInstance)
            : this(() => WcfAuthenticationData.Current, isAuthenticatedInstance)
        {
        }

        /// <summary>
        /// The provider is invoked twice, once for the session id passed to the base class and once
        /// for the session info. With WcfAuthenticationData.Current, both calls read the current
        /// operation context.
        /// </summary>
        private DataAccessServiceImpl(Func<WcfAuthenticationData> authenticationDataProvider, bool isAuthenticatedInstance = true)
            : base(DataAccessServiceHost.SessionChannelRegistry, authenticationDataProvider().SessionId, isAuthenticatedInstance)
        {
            mvsConfigurationChecker = DataAccessServiceHost.MvsConfigurationChecker;
            dataAccessServiceCache = DataAccessServiceHost.DataAccessServiceCache;
            acsControlProxy = DataAccessServiceHost.AcsControlProxy;
            deviceIndex = DataAccessServiceHost.DeviceIndex;
            eventManager = DataAccessServiceHost.EventManager;
            featureChecker = DataAccessServiceHost.LicensedFeatureChecker;
            WcfAuthenticationData authenticationData = authenticationDataProvider();
            authenticatedSessionInfo = new AuthenticatedSessionInfo
            {
                SessionId = authenticationData.SessionId,
                FirstUserName = authenticationData.UserName,
                FirstUserGroupId = authenticationData.UserGroupId,
                PermissionGroupId = authenticationData.PermissionGroupId,
                UserProfileId = authenticationData.UserProfileId,
                IsAdminUser = authenticationData.IsAdminUser,
                IsLdapUser = authenticationData.IsLdapUser
            };
        }

        /// <summary>
        /// Creates a new session instance with given authentication data.
        /// </summary>
        public static IDataAccessService OnBehalfOf(WcfAuthenticationData authenticationData)
        {
            // Builds an instance from supplied authentication data rather than from the current
            // WCF context, for example so server code can query with another session's rights.
            return new DataAccessServiceImpl(() => authenticationData);
        }

        public virtual Version GetVersion()
        {
            return ServiceVersions.DataAccessCurrentVersion;
        }

        /// <summary>
        /// A null or empty filter becomes all EntityType values. The token check accepts any
        /// defined EntityTypeAll value and needs ChunkSize between 1 and MaxChunkCount.
        /// </summary>
        public EntitiesResult GetEntitiesFirst(EntityType[] typeFilter, int chunkSize)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = EntityTypes;
            }

            EntityOperationToken token = new EntityOperationToken
            {
                Next = 0,
                ChunkSize = chunkSize,
                TypeFilter = typeFilter.Cast<int>().ToArray()
            };

            CheckOperationToken(token);
            return RetrieveEntitiesResult(UserGroupId, token);
        }

        public EntitiesResult GetEntitiesNext(EntityOperationToken token)
        {
            if (token == null)
            {
                // ThrowException always throws, so a null token never reaches CheckOperationToken.
                ThrowException("Invalid token", DataAccessFaultType.InvalidToken);
            }

            // The client-supplied token is checked again here, because it arrives over the wire.
            CheckOperationToken(token);
            return RetrieveEntitiesResult(UserGroupId, token);
        }

        public Entity[] GetEntitiesByIds(Guid[] entityIds)
        {
            // Ids whose type cannot be looked up for the user group are skipped rather than
            // reported.
            return RetrieveEntitiesResult(UserGroupId, entityIds);
        }

        /// <summary>
        /// Supports four entity types, chosen by the outer switch. Any other type returns an empty
        /// array. Matching walks every entity of the type page by page and compares logical numbers
        /// in memory.
        /// </summary>
        public Entity[] GetEntitiesByLogicalNumbers(int[] logicalNumbers, int entityType)
        {
            if (logicalNumbers.Length > MaxEntityRetrieval)
            {
                ThrowException(string.Format("Number of requested logical numbers exceed limit of {0}.", MaxEntityRetrieval), DataAccessFaultType.InvalidParameter);
            }

            var entityTypeAll = (EntityTypeAll)entityType;
            List<Entity> result = new List<Entity>();
            switch (entityTypeAll)
            {
                case EntityTypeAll.Camera:
                case EntityTypeAll.Monitor:
                case EntityTypeAll.MonitorChannel:
                case EntityTypeAll.Sequence:
                    // An empty request skips the paging loop and yields an empty result.
                    if (logicalNumbers.Length > 0)
                    {
                        // This token goes straight to RetrieveEntitiesResult without
                        // CheckOperationToken, so its chunk size of MaxEntityRetrieval is not held
                        // to MaxChunkCount.
                        EntityOperationToken entityOperationToken = new EntityOperationToken
                            {
                                ChunkSize = MaxEntityRetrieval,
                                Next = 0,
                                TypeFilter = new[] { entityType }
                            };
                        EntitiesResult entityResult;
                        do
                        {
                            entityResult = RetrieveEntitiesResult(UserGroupId, entityOperationToken);
                            // The inner switch compares the raw integer with literals named in
                            // their comments. A type that passes the outer switch but matches no
                            // literal adds nothing, yet still pages to the end.
                            switch (entityType)
                            {
                                case 4: // Cameras
                                    result.AddRange(entityResult.Entities.Where(entity => logicalNumbers.Contains(((Camera)entity).LogicalCameraNumber)));
                                    break;
                                case 10: //Monitors
                                    // A monitor has no logical number of its own, so each monitor
                                    // is paired with the logical numbers of its channels, fetched
                                    // by id. The query is deferred, so these channel lookups run
                                    // again for every requested number in the SelectMany below.
                                    var items = entityResult.Entities.Select(entity => new
                                    {
                                        Monitor = (Monitor) entity,
                                        Numbers = GetEntitiesByIds(((Monitor) entity).ChannelIds)
                                            .Select(ch => ((MonitorChannel) ch).LogicalNumber)
                                            .ToList()
                                    });
                                    // A monitor is taken once for each requested number that one
                                    // of its channels carries. Distinct then collapses repeats
                                    // within this chunk, and the output follows the order of
                                    // logicalNumbers.
                                    result.AddRange(logicalNumbers.SelectMany(number => items.Where(item => item.Numbers.Contains(number))
                                        .Select(item => item.Monitor))
                                        .Distinct());
                                    break;
                                case 11: //MonitorChannel
                                    result.AddRange(entityResult.Entities.Where(entity => logicalNumbers.Contains(((MonitorChannel)entity).LogicalNumber)));
                                    break;
                                case 13: //Sequences
                                    result.AddRange(entityResult.Entities.Where(entity => logicalNumbers.Contains(((Sequence)entity).LogicalNumber)));
                                    break;
                                default:
                                    // nothing to do
                                    break;
                            }
                            // With a single-type filter, the returned token's TypeFilter becomes
                            // empty once the type is exhausted, which sets IsOperationFinished.
                            // Example: 2300 cameras are read with Next at 0, 1000 and 2000, and
                            // the last call returns 300 and finishes.
                            entityOperationToken = entityResult.OperationToken;
                        }
                        while (!entityResult.IsOperationFinished);
                    }
                    break;
            }

            return result.ToArray();
        }

        public AuthenticationGroupEntity GetLoggedInUsersGroup()
        {
            AuthenticationGroupEntity group = null;
            // Looks up the session's own group through the same visibility rules as any other
            // entity. The method returns null if the group is not visible or is not an
            // AuthenticationGroupEntity.
            Entity[] entities = GetEntitiesByIds(new[] { UserGroupId });
            if (entities != null && entities.Any())
            {
                group = entities.First() as AuthenticationGroupEntity;
            }
            return group;
        }

        public AuthenticatedSessionInfo GetAuthenticatedSessionInfo()
        {
            // Returns the object built in the constructor, not a copy.
            return authenticatedSessionInfo;
        }

        /// <summary>
        /// Unlike the token-based methods, the filter is not checked against the enum here. Cache
        /// results are narrowed to the base AuxPropDefinition type.
        /// </summary>
        public AuxPropDefinition[] GetAuxPropDefinitions(EntityType[] typeFilter)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = EntityTypes;
            }

            return dataAccessServiceCache.GetAuxPropDefinitions(typeFilter.Cast<int>().ToArray(), MaxAuxPropDefinitions).Cast<AuxPropDefinition>().ToArray();
        }

        public EntityAuxPropsResult GetEntityAuxPropsFirst(EntityType[] typeFilter, int chunkSize)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = EntityTypes;
            }

            AuxPropsOperationToken token = new AuxPropsOperationToken
            {
                ChunkSize = chunkSize,
                TypeFilter = typeFilter.Cast<int>().ToArray(),
                Next = 0
            };

            // Passing false limits this First method to EntityType values. The Next method passes
            // true, so tokens from either First method can be continued.
            CheckOperationToken(token, false);
            return RetrieveAuxPropsResult(token);
        }

        public EntityAuxPropsResult GetEntityAuxPropsNext(AuxPropsOperationToken operationToken)
        {
            if (operationToken == null)
            {
                ThrowException("Invalid token", DataAccessFaultType.InvalidToken);
            }

            CheckOperationToken(operationToken, true);

            return RetrieveAuxPropsResult(operationToken);
        }

        public EntityAuxProps[] GetEntityAuxProps(Guid[] entityIds)
        {
            if (entityIds == null)
            {
                ThrowException("Invalid entityIds", DataAccessFaultType.InvalidParameter);
                // Never reached, because ThrowException always throws.
                return null;
            }
            if (entityIds.Length > MaxEntityAuxProps)
            {
                ThrowException("entityIds length is more than " + MaxEntityAuxProps, DataAccessFaultType.InvalidParameter);
            }

            return RetrieveAuxPropsResult(entityIds);
        }

        /// <summary>
        /// Validation happens before the -1 chunk size is replaced by MaxChunkCount, so -1 works as
        /// "use the maximum chunk". The first token has no continuation item (Guid.Empty).
        /// </summary>
        public LogicalTreeResult GetLogicalTreeFirst(Guid itemToStartWith, int maxDepth, int chunkSize)
        {
            LogicalTreeOperationToken token = new LogicalTreeOperationToken
            {
                Next = 0,
                ChunkSize = chunkSize,
                ItemToStartWith = itemToStartWith,
                ItemToContinue = Guid.Empty,
                MaxDepth = maxDepth
            };

            CheckOperationToken(token);

            if (token.ChunkSize == -1)
            {
                token.ChunkSize = MaxChunkCount;
            }

            LogicalTreeResult result = RetrieveLogicalTreeResult(UserGroupId, token);
            return result;
        }

        /// <summary>
        /// Collects the whole tree from Guid.Empty with no depth limit (-1), one MaxChunkCount
        /// chunk at a time, then keeps the ids of tree items whose associated entity matches. The
        /// result holds tree item ids, not entity ids.
        /// </summary>
        public Guid[] GetIdsOfAssociatedLogicalTreeItems(Guid entityId)
        {
            List<LogicalTreeItem> items = new List<LogicalTreeItem>();
            var result = GetLogicalTreeFirst(Guid.Empty, -1, MaxChunkCount);
            if (result != null)
            {
                items.AddRange(result.Items);
                // Follows the continuation tokens until the tree reports that it is finished. A
                // null result ends the loop early.
                while (result != null && result.IsOperationFinished == false)
                {
                    result = GetLogicalTreeNext(result.OperationToken);
                    if (result != null)
                    {
                        items.AddRange(result.Items);
                    }
                }
            }

            return items
                .Where(ti => ti.IdOfAssociatedEntity == entityId)
                .Select(ti => ti.Id)
                .ToArray();
        }

        public LogicalTreeResult GetLogicalTreeNext(LogicalTreeOperationToken token)
        {
            if (token == null)
            {
                ThrowException("Invalid token", DataAccessFaultType.InvalidToken);
            }

            CheckOperationToken(token);

            // A client may send -1 in a continuation token too. The stored value is replaced, so
            // the returned token carries MaxChunkCount.
            if (token.ChunkSize == -1)
            {
                token.ChunkSize = MaxChunkCount;
            }

            return RetrieveLogicalTreeResult(UserGroupId, token);
        }

        public AuthenticationGroup[] GetUserGroups()
        {
            return RetrieveUserGroups(UserGroupId);
        }

        /// <summary>
        /// A null list means the caller's own permission group. Only members of an admin group may
        /// name groups explicitly.
        /// </summary>
        public ClientDirectives[] GetClientDirectives(Guid[] userGroupIds)
        {
            return RetrieveClientDirectives(userGroupIds);
        }

        public FirstDirectiveDenialResults GetDirectiveDenialsFirst(int maxChunkSize)
        {
            // EntityTypeIndex keeps its default, so denial paging starts at the first entry of
            // AllEntityTypes.
            DenialsOperationToken token = new DenialsOperationToken { Next = 0, ChunkSize = maxChunkSize };
            CheckOperationToken(token);

            // The visible groups are returned only with the first chunk, so a client must keep
            // them together with LengthOfDenialBits for the later chunks.
            Guid[] userGroupIds = dataAccessServiceCache.GetVisibleUserGroups(UserGroupId).Select(g => g.Id).ToArray();
            // Goes through the public Next method, so the token is null-checked and validated a
            // second time.
            DirectiveDenialResults results = GetDirectiveDenialsNext(token);

            return new FirstDirectiveDenialResults
            {
                DenialResults = results,
                LengthOfDenialBits = (userGroupIds.Length - 1) / 8 + 1,
                AuthenticationGroupIds = userGroupIds
            };
        }

        public DirectiveDenialResults GetDirectiveDenialsNext(DenialsOperationToken token)
        {
            if (token == null)
            {
                ThrowException("Invalid token", DataAccessFaultType.InvalidToken);
            }

            CheckOperationToken(token);
            return RetrieveDenialsResult(UserGroupId, token);
        }

        public DirectiveDenialResults[] GetDirectiveDenialsByEntityIds(Guid[] entityIds)
        {
            // Denials are resolved against PermissionGroupId, while GroupByEntityType still
            // resolves entity types under UserGroupId.
            return RetrieveDenialsResult(PermissionGroupId, entityIds);
        }

        public EntityType[] GetEntityTypes()
        {
            return EntityTypes;
        }

        public string[] GetAllEntityTypes()
        {
            // Converts the cached integers back to EntityTypeAll only to take their member names.
            return AllEntityTypes.Cast<EntityTypeAll>().Select(entityType => entityType.ToString()).ToArray();
        }

        public EntityTypeAll GetFirstOfAllEntityTypes()
        {
            // Returns the enum's zero value, whether or not that is the first entry of
            // AllEntityTypes.
            return default(EntityTypeAll);
        }

        public RecorderType[] GetRecorderTypes()
        {
            return RecorderTypes;
        }

        public EncoderFamily[] GetEncoderFamilies()
        {
            return EncoderFamilies;
        }

        public InputType[] GetInputTypes()
        {
            return InputTypes;
        }

        public Directive[] GetDirectives()
        {
            return Directives;
        }

        /// <summary>
        /// Each AcsDeviceGuid is replaced by the id of its AcsServer ancestor before the proxy is
        /// queried. Device ids that cannot be resolved become Guid.Empty and are logged.
        /// </summary>
        public CredentialHolderResult[] GetCredentialHolders(CredentialHolderQueryParameters[] queryParameters)
        {
            List<CredentialHolderQueryParameters> queryList = new List<CredentialHolderQueryParameters>();
            foreach (CredentialHolderQueryParameters parameters in queryParameters)
            {
                CredentialHolderQueryParameters query = new CredentialHolderQueryParameters
                {
                    AcsDeviceGuid = GetServerId(parameters.AcsDeviceGuid),
                    CredentialId = parameters.CredentialId,
                    IsPhotoRequested = parameters.IsPhotoRequested
                };
                queryList.Add(query);
            }
            var credentialHolderInfos = acsControlProxy.GetCredentialHolderInfos(queryList.ToArray());
            // The original device ids are written back by position, so the proxy must return
            // exactly one result per query, in the same order.
            for (int index = 0; index < queryParameters.Length; index++)
            {
                credentialHolderInfos[index].AcsDeviceGuid = queryParameters[index].AcsDeviceGuid;
            }
            return credentialHolderInfos;
        }

        public string GetInternalName()
        {
            string clientAddress = WcfUtilities.GetClientAddressAsString(OperationContext.Current);
            // The call is allowed only when the checker reports NotMvsConfiguration for the
            // caller's address. Any other result is rejected as unauthorized.
            if (mvsConfigurationChecker.CheckIfConfigurationContainsMvs(clientAddress) != Core.MvsConfigurationCheckResult.NotMvsConfiguration)
            {
                ThrowException("Call not authorized", DataAccessFaultType.InvalidParameter);
            }

            return dataAccessServiceCache.GetInternalName();
        }

        private Guid GetServerId(Guid acsDeviceGuid)
        {
            AcsServer acsServer;
            // Resolution uses the session's user group, so an AcsServer that group cannot see is
            // treated as missing.
            if (dataAccessServiceCache.TryGetAncestorOfType(UserGroupId, acsDeviceGuid, out acsServer))
            {
                return acsServer.Id;
            }
            logger.WarnFormat("Could not resolve AcsServer entity, that belongs to AcsDevice with id {0}", acsDeviceGuid);
            return Guid.Empty;
        }

        /// <summary>
        /// Works like GetEntitiesFirst, but a missing filter expands to every EntityTypeAll value
        /// and the caller passes raw integers.
        /// </summary>
        public EntitiesResult GetAllEntitiesFirst(int[] typeFilter, int chunkSize)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = AllEntityTypes;
            }
            EntityOperationToken token = new EntityOperationToken
            {
                Next = 0,
                ChunkSize = chunkSize,
                TypeFilter = typeFilter
            };

            CheckOperationToken(token);
            return RetrieveEntitiesResult(UserGroupId, token);
        }

        public FilteredEntitiesResult GetEntitiesByFilterFirst(EntityFilter filter, int chunkSize)
        {
            // Unlike the other First methods, this one sends its token straight to retrieval
            // without CheckOperationToken. A filter without entity types expands to all
            // EntityTypeAll values.
            FilteredEntityOperationToken token = new FilteredEntityOperationToken
            {
                Next = 0,
                ChunkSize = chunkSize,
                TypeFilter = (filter.EntityTypes != null && (filter.EntityTypes.Length != 0)) ? filter.EntityTypes : AllEntityTypes,
                Filter = filter
            };

            // Overload resolution picks the FilteredEntityOperationToken version of
            // RetrieveEntitiesResult, because it is more specific than the EntityOperationToken
            // one.
            return RetrieveEntitiesResult(UserGroupId, token);
        }

        public FilteredEntitiesResult GetEntitiesByFilterNext(FilteredEntityOperationToken token)
        {
            // A continuation token without its filter is rejected, because the filter is sent back
            // with every token.
            if (token == null || token.Filter == null)
            {
                ThrowException("Invalid token", DataAccessFaultType.InvalidToken);
            }

            // FilteredEntityOperationToken is validated by the EntityOperationToken overload, so
            // the type filter, chunk and Next rules are the same.
            CheckOperationToken(token);
            return RetrieveEntitiesResult(UserGroupId, token);
        }

        public AuxPropDefinitionEx[] GetAllAuxPropDefinitions(int[] typeFilter)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = AllEntityTypes;
            }
            return dataAccessServiceCache.GetAuxPropDefinitions(typeFilter, MaxAuxPropDefinitions).ToArray();
        }

        public EntityAuxPropsResult GetAllEntityAuxPropsFirst(int[] typeFilter, int chunkSize)
        {
            if (typeFilter == null || typeFilter.Length == 0)
            {
                typeFilter = AllEntityTypes;
            }
            AuxPropsOperationToken token = new AuxPropsOperationToken
            {
                ChunkSize = chunkSize,
                TypeFilter = typeFilter,
                Next = 0
            };

            // Uses the default check, which accepts any EntityTypeAll value.
            CheckOperationToken(token);
            return RetrieveAuxPropsResult(token);
        }


        #region Device info

        public DeviceTypeInfo GetDeviceTypeInfoByDeviceId(Guid objectId)
        {
            // The device object comes from the event manager. Its runtime type must carry a
            // DeviceCategory attribute that names its device type id.
            object dvc = eventManager.GetDevice(objectId);
            if (dvc == null)
            {
                ThrowException(string.Format("Device {0} not found", objectId), DataAccessFaultType.InvalidParameter);
            }
            DeviceCategory cat = dvc.GetType().GetCustomAttribute<DeviceCategory>();
            if (cat == null)
            {
                ThrowException(string.Format("Device {0} is wrongly declared", objectId), DataAccessFaultType.InvalidParameter);
            }
            string deviceTypeId = cat.DeviceId;
            // First throws if no registered device type record has that id, so a declared but
            // unregistered type ends as a non-fault exception.
            return CreateDeviceTypeInfo(eventManager.DeviceTypes.Values.First(record => record.DeviceTypeId == deviceTypeId));
        }

        public DeviceTypeInfo[] GetDeviceTypeInfos(string[] deviceTypeIds)
        {
            IEnumerable<DeviceTypeRecord> deviceTypes = eventManager.DeviceTypes.Values;
            // A null list returns every registered device type. Requested ids without a record are
            // omitted, and duplicate ids collapse in the HashSet.
            if (deviceTypeIds != null)
            {
                HashSet<string> filter = new HashSet<string>(deviceTypeIds);
                deviceTypes = deviceTypes.Where(record => filter.Contains(record.DeviceTypeId));
            }
            // Every selected record must also exist in the device index, otherwise
            // CreateDeviceTypeInfo raises a fault for the whole call.
            return deviceTypes.Select(CreateDeviceTypeInfo).ToArray();
        }

        public bool IsFeatureLicensed(string featureName)
        {
            return featureChecker.IsFeatureLicensed(featureName);
        }

        /// <summary>
        /// Combines the event manager's record, which supplies the id, type name and category, with
        /// the device index descriptor, which supplies the event types and the member names used in
        /// the logbook.
        /// </summary>
        private DeviceTypeInfo CreateDeviceTypeInfo(DeviceTypeRecord record)
        {
            IDeviceTypeDesc devType;
            if (deviceIndex.DeviceTypeDescs.TryGetValue(record.DeviceTypeId, out devType))
            {
                return new DeviceTypeInfo
                {
                    DeviceTypeId = record.DeviceTypeId,
                    DeviceTypeName = TypeExtender.GetQualifiedGartevoTypeString(record.DeviceType),
                    CategoryId = record.CategoryId,
                    EventTypeInfos = devType.EventTypes().Select(et => new EventTypeInfo
                    {
                        EventTypeId = et.EventTypeId,
                        IdUsedInLogbook = et.ObjectRepositoryMemberName
                    }).ToArray()
                };
            }

            ThrowException("Device Type Id " + record.DeviceTypeId + " not found", DataAccessFaultType.InvalidParameter);
            return null;
        }
        #endregion


        /// <summary>
        /// Pages through the types in TypeFilter one after another, always reading from
        /// TypeFilter[0] with Next as the offset within that type. Example, with types A (700
        /// entities) and B and chunk 500: the first call returns 500 and keeps [A,B] with Next 500;
        /// the second returns 200 and drops A, giving [B] with Next 0; later calls page through B.
        /// </summary>
        private EntitiesResult RetrieveEntitiesResult(Guid userGroupId, EntityOperationToken token)
        {
            int availableEntityCount;
            Entity[] entities = GetEntities(token, userGroupId, out availableEntityCount).ToArray();

            // A type that is done or empty (0 + Next >= 0) moves the token on. A chunk can
            // therefore be empty while the operation is still not finished.
            bool isOverallOperationFinished = entities.Count() + token.Next >= availableEntityCount;
            EntityOperationToken outToken = new EntityOperationToken();
            if (!isOverallOperationFinished)
            {
                outToken.Next = token.Next + entities.Count();
                outToken.TypeFilter = token.TypeFilter;
            }
            else
            {
                outToken.Next = 0;
                // Skip(1) on an empty filter gives an empty array, so a token that has no types
                // left reports finished.
                outToken.TypeFilter = token.TypeFilter.Skip(1).ToArray();
            }
            outToken.ChunkSize = token.ChunkSize;

            EntitiesResult result = new EntitiesResult
            {
                Entities = entities,
                OperationToken = outToken,
                IsOperationFinished = isOverallOperationFinished && outToken.TypeFilter.Length == 0
            };
            return result;
        }

        /// <summary>
        /// Looks up each entity's type, then fetches every type's ids from the cache in one call
        /// per type.
        /// </summary>
        private Entity[] RetrieveEntitiesResult(Guid userGroupId, IEnumerable<Guid> entityIds)
        {
            IDictionary<int, List<Guid>> access = GroupByEntityType(entityIds);
            List<Entity> entities = new List<Entity>();
            foreach (int key in access.Keys)
            {
                entities.AddRange(dataAccessServiceCache.GetEntitiesById(key, userGroupId, access[key]).Select(internalEntity => internalEntity.Entity));
            }
            return entities.ToArray();
        }

        private FilteredEntitiesResult RetrieveEntitiesResult(Guid userGroupId, FilteredEntityOperationToken token)
        {
            int availableEntityCount = 0;

            // When no types remain, nothing is fetched and availableEntityCount stays 0, which
            // counts as exhausted.
            Entity[] results = new Entity[0];

            if (token.TypeFilter.Length != 0)
            {
                results = dataAccessServiceCache.GetEntities(token.TypeFilter[0], userGroupId, token.Next, token.ChunkSize,
                                                token.Filter, out availableEntityCount).ToArray();
            }

            FilteredEntityOperationToken outToken = new FilteredEntityOperationToken
            {
                ChunkSize = token.ChunkSize,
                Filter = token.Filter,
            };
            // Move on to next entity type if chunk count is smaller than (Next + ChunkSize)
            if ((results.Length + token.Next) >= availableEntityCount)
            {
                outToken.Next = 0;
                outToken.TypeFilter = token.TypeFilter.Skip(1).ToArray();
            }
            else
            {
                outToken.Next = results.Length + token.Next;
                outToken.TypeFilter = token.TypeFilter;
            }

            FilteredEntitiesResult result = new FilteredEntitiesResult
            {
                Entities = results,
                OperationToken = outToken,
                IsOperationFinished = outToken.TypeFilter.Length == 0 && (outToken.Next == 0),
            };

            return result;
        }

        /// <summary>
        /// Page position is tracked two ways: Next counts the items delivered so far and decides
        /// completion, while ItemToContinue, the id of the last item delivered, tells the cache
        /// where to resume.
        /// </summary>
        private LogicalTreeResult RetrieveLogicalTreeResult(Guid userGroupId, LogicalTreeOperationToken token)
        {
            int availableItemCount;
            Guid outItemToContinue;
            IEnumerable<LogicalTreeItem> itemList = GetLogicalTreeItems(token, userGroupId, out availableItemCount,
                                                                        out outItemToContinue);
            LogicalTreeResult result = new LogicalTreeResult
            {
                Items = itemList.ToArray()
            };
            int resultCount = result.Items.Count();
            // Example: 1200 items in chunks of 500 finish on the third call, when 200 + 1000 >=
            // 1200.
            result.IsOperationFinished = availableItemCount <= resultCount + token.Next;

            LogicalTreeOperationToken outToken = new LogicalTreeOperationToken
            {
                Next = resultCount + token.Next,
                ItemToStartWith = token.ItemToStartWith,
                ChunkSize = token.ChunkSize,
                ItemToContinue = outItemToContinue,
                MaxDepth = token.MaxDepth
            };
            result.OperationToken = outToken;

            return result;
        }

        private AuthenticationGroup[] RetrieveUserGroups(Guid userGroupId)
        {
            AuthenticationGroup[] result = dataAccessServiceCache.GetVisibleUserGroups(userGroupId);
            return result;
        }

        private ClientDirectives[] RetrieveClientDirectives(Guid[] userGroupIds)
        {
            // Reads the admin flag of the session's first user group before any explicit group
            // list is allowed.
            if (!dataAccessServiceCache.GetUserGroup(UserGroupId).IsAdminGroup && userGroupIds != null)
            {
                throw new FaultException<AuthorizationFault>(new AuthorizationFault());
            }

            ClientDirectives[] result;
            if (userGroupIds == null)
            {
                result = dataAccessServiceCache.GetClientDirectives(new[] { PermissionGroupId });
            }
            else
            {
                result = dataAccessServiceCache.GetClientDirectives(userGroupIds);
            }

            return result;
        }

        /// <summary>
        /// Pages through denials by position in AllEntityTypes, not through a filter array. When
        /// the current type is exhausted, EntityTypeIndex goes up by one and Next goes back to 0.
        /// The result's EntityType field holds that index, not the enum value.
        /// </summary>
        private DirectiveDenialResults RetrieveDenialsResult(Guid userGroupId, DenialsOperationToken token)
        {
            int availableEntityCount;
            Directive[] directives;
            EntityDirectiveDenials[] results = GetDenials(token, userGroupId, out availableEntityCount, out directives);

            int resultCount = results.Count();
            int nextToken = token.Next + results.Length;
            int entityTypeIndex = token.EntityTypeIndex;

            // Example: on the last index, with 30 denials, Next 0 and chunk 50, 30 are returned,
            // the index moves past the end and the result is finished. Any further Next call is
            // rejected by CheckOperationToken.
            if (resultCount + token.Next >= availableEntityCount)
            {
                entityTypeIndex++;
                nextToken = 0;
            }

            DenialsOperationToken outToken = new DenialsOperationToken
            {
                Next = nextToken,
                ChunkSize = token.ChunkSize,
                EntityTypeIndex = entityTypeIndex,
            };

            DirectiveDenialResults result = new DirectiveDenialResults
            {
                EntityType = token.EntityTypeIndex,
                DenialsPerEntity = results,
                OperationToken = outToken,
                Directives = directives.Cast<int>().ToArray(),
                IsOperationFinished = availableEntityCount <= resultCount + token.Next && !(entityTypeIndex < AllEntityTypes.Length)
            };

            return result;
        }

        /// <summary>
        /// Returns one fully finished result per entity type found among the ids. Unlike token
        /// paging, EntityType here holds the type value itself.
        /// </summary>
        private DirectiveDenialResults[] RetrieveDenialsResult(Guid userGroupId, IEnumerable<Guid> entityIds)
        {
            IDictionary<int, List<Guid>> access = GroupByEntityType(entityIds);

            List<DirectiveDenialResults> denials = new List<DirectiveDenialResults>();

            foreach (int key in access.Keys)
            {
                Directive[] directives;
                EntityDirectiveDenials[] results = GetDenials(key, access[key], userGroupId, out directives);

                DirectiveDenialResults denial = new DirectiveDenialResults
                {
                    EntityType = key,
                    Directives = directives.Cast<int>().ToArray(),
                    DenialsPerEntity = results,
                    IsOperationFinished = true
                };

                denials.Add(denial);
            }

            return denials.ToArray();
        }

        private EntityDirectiveDenials[] GetDenials(int entityType, IEnumerable<Guid> entityIds, Guid userGroupId, out Directive[] directives)
        {
            List<EntityDirectiveDenials> results = new List<EntityDirectiveDenials>();
            int potentiallyMatchingEntities;
            // Asks the cache for every denial of the type (start 0, count -1) with the admin flag
            // false, and then keeps only the requested ids.
            IEnumerable<EntityDirectiveDenials> denialsPerEntityType = dataAccessServiceCache.GetDenials(userGroupId, false, entityType, 0, -1, out potentiallyMatchingEntities, out directives);
            results.AddRange(denialsPerEntityType.Where(d => entityIds.Contains(d.EntityId)));

            return results.ToArray();
        }

        /// <summary>
        /// The token's index is mapped to its EntityTypeAll value before the cache is queried. The
        /// admin flag comes from the session's UserGroupId, whatever group is passed in.
        /// </summary>
        private EntityDirectiveDenials[] GetDenials(DenialsOperationToken token, Guid userGroupId, out int totalItemCount, out Directive[] directives)
        {
            if (token.EntityTypeIndex < AllEntityTypes.Length)
            {
                int entityTypeIndex = AllEntityTypes[token.EntityTypeIndex];
                return dataAccessServiceCache.GetDenials(userGroupId, dataAccessServiceCache.GetUserGroup(UserGroupId).IsAdminGroup, entityTypeIndex, token.Next, token.ChunkSize, out totalItemCount, out directives).ToArray();
            }
            // An index past the end returns nothing with a total of 0, which the caller treats as
            // an exhausted type.
            totalItemCount = 0;
            directives = new Directive[0];
            return new EntityDirectiveDenials[0];
        }

        /// <summary>
        /// Asks the cache for one item more than the chunk, starting at ItemToContinue. The cache
        /// can return the continuation item itself first, as the check below expects; that item was
        /// already delivered, so it is dropped.
        /// </summary>
        private IEnumerable<LogicalTreeItem> GetLogicalTreeItems(LogicalTreeOperationToken token, Guid userGroupId, out int totalItemCount, out Guid itemToContinue)
        {
            totalItemCount = 0;

            IEnumerable<LogicalTreeItem> items = dataAccessServiceCache.GetLogicalTreeItems(userGroupId,
                token.ItemToStartWith, token.ChunkSize + 1, token.ItemToContinue, token.MaxDepth, out totalItemCount);

            LogicalTreeItem firstItem = items.FirstOrDefault();
            // Example: with chunk 500 and continuation item X, up to 501 items arrive with X
            // first; dropping X leaves 500. The total is reduced by one to match the dropped item.
            if (firstItem != null && firstItem.Id == token.ItemToContinue)
            {
                items = items.Skip(1);
                totalItemCount--;
            }

            // When the first item is not the continuation item, for example on the first call with
            // Guid.Empty, Take removes the surplus item instead.
            items = items.Take(token.ChunkSize);
            LogicalTreeItem lastItem = items.LastOrDefault();
            // The last delivered id becomes the next continuation point. An empty chunk resets it
            // to Guid.Empty.
            itemToContinue = lastItem != null ? lastItem.Id : Guid.Empty;

            return items;
        }

        private IEnumerable<Entity> GetEntities(EntityOperationToken token, Guid userGroupId, out int totalEntityCount)
        {
            // With an empty filter, the result is an empty sequence with a total of 0.
            IEnumerable<Entity> entities = new List<Entity>();
            totalEntityCount = 0;

            if (token.TypeFilter.Length != 0)
            {
                int entityType = token.TypeFilter[0];
                entities = dataAccessServiceCache.GetEntities(entityType, userGroupId, token.Next, token.ChunkSize, out totalEntityCount);
            }

            return entities;
        }

        private static void CheckOperationToken(EntityOperationToken token)
        {
            // Every type must be a defined EntityTypeAll value. The fault message then lists the
            // whole filter, not only the unknown entries.
            if (!token.TypeFilter.All(typeFilter => EnumUtils.IsDefined((EntityTypeAll)typeFilter)))
            {
                string unknownTypeFilters = string.Join(", ", token.TypeFilter.Select(et => et.ToString(CultureInfo.InvariantCulture)).ToArray());
                ThrowException(string.Format("Unknown TypeFilters: {0}", unknownTypeFilters), DataAccessFaultType.UnknownFilter);
            }
            // Valid chunk sizes are 1 to MaxChunkCount inclusive, and Next must not be negative.
            if (token.ChunkSize > MaxChunkCount)
            {
                ThrowException(string.Format("ChunkSize >= {0}", MaxChunkCount), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.ChunkSize <= 0)
            {
                ThrowException(string.Format("ChunkSize == {0}", token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.Next < 0)
            {
                ThrowException(string.Format("Next < {0}", token.Next), DataAccessFaultType.InvalidToken);
            }
        }

        /// <summary>
        /// Unlike the other checks, this one accepts ChunkSize -1 as well as 1 to MaxChunkCount,
        /// and MaxDepth -1 or more.
        /// </summary>
        private static void CheckOperationToken(LogicalTreeOperationToken token)
        {
            if (token.ChunkSize > MaxChunkCount)
            {
                ThrowException(string.Format("ChunkSize > {0} (found {1})", MaxChunkCount, token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.ChunkSize == 0)
            {
                ThrowException(string.Format("ChunkSize == {0}", token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.ChunkSize < -1)
            {
                ThrowException(string.Format("ChunkSize < -1 (found {0})", token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.Next < 0)
            {
                ThrowException(string.Format("Next < 0 (found {0})", token.Next), DataAccessFaultType.InvalidToken);
            }
            if (token.MaxDepth < -1)
            {
                ThrowException(string.Format("MaxDepth < -1 (found {0})", token.MaxDepth), DataAccessFaultType.InvalidToken);
            }
        }

        /// <summary>
        /// The flag chooses which enum the types must belong to: EntityTypeAll when true, the
        /// narrower EntityType when false.
        /// </summary>
        private static void CheckOperationToken(AuxPropsOperationToken token, bool allEntityTypesAllowed = true)
        {
            if (!token.TypeFilter.All(typeFilter =>
                (allEntityTypesAllowed ? EnumUtils.IsDefined((EntityTypeAll)typeFilter) : EnumUtils.IsDefined((EntityType)typeFilter))))
            {
                string unknownTypeFilters = string.Join(", ", token.TypeFilter.Select(et => et.ToString(CultureInfo.InvariantCulture)).ToArray());
                ThrowException(string.Format("Unknown TypeFilters: {0}", unknownTypeFilters), DataAccessFaultType.UnknownFilter);
            }
            if (token.ChunkSize <= 0)
            {
                ThrowException(string.Format("ChunkSize == {0}", token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.Next < 0)
            {
                ThrowException(string.Format("Next < {0}", token.Next), DataAccessFaultType.InvalidToken);
            }

            if (token.ChunkSize > MaxChunkCount)
            {
                ThrowException(string.Format("ChunkSize > {0} (found {1})", MaxChunkCount, token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
        }

        /// <summary>
        /// Only the upper bound of EntityTypeIndex is checked. An index equal to
        /// AllEntityTypes.Length, which a finished result carries, is rejected.
        /// </summary>
        private static void CheckOperationToken(DenialsOperationToken token)
        {
            if (token.ChunkSize > MaxChunkCount)
            {
                ThrowException(string.Format("ChunkSize > {0}", MaxChunkCount), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.ChunkSize <= 0)
            {
                ThrowException(string.Format("ChunkSize == {0}", token.ChunkSize), DataAccessFaultType.InvalidChunkSize);
            }
            if (token.Next < 0)
            {
                ThrowException(string.Format("Next < {0}", token.Next), DataAccessFaultType.InvalidToken);
            }
            if (token.EntityTypeIndex >= AllEntityTypes.Length)
            {
                ThrowException("invalid EntityTypeIndex", DataAccessFaultType.InvalidToken);
            }
        }

        /// <summary>
        /// Never returns normally. The message is used both as the fault detail and as the fault
        /// reason, so callers may treat the call as a hard stop.
        /// </summary>
        private static void ThrowException(string msg, DataAccessFaultType fault)
        {
            var dataAccessFault = new DataAccessFault
            {
                Message = msg,
                FaultType = fault
            };
            throw new FaultException<DataAccessFault>(dataAccessFault, msg);
        }
        /// <summary>
        /// Ids whose type cannot be looked up for the session's user group are dropped without
        /// notice. A repeated id is added to its type's list again.
        /// </summary>
        private IDictionary<int, List<Guid>> GroupByEntityType(IEnumerable<Guid> entityIds)
        {
            IDictionary<int, List<Guid>> access = new Dictionary<int, List<Guid>>();
            foreach (Guid id in entityIds)
            {
                int entityType;
                if (dataAccessServiceCache.TryLookupEntityType(UserGroupId, id, out entityType))
                {
                    if (!access.ContainsKey(entityType))
                    {
                        access.Add(entityType, new List<Guid>());
                    }
                    access[entityType].Add(id);
                }
            }
            return access;
        }

        private EntityAuxPropsResult RetrieveAuxPropsResult(AuxPropsOperationToken token)
        {
            int availableEntityCount;
            EntityAuxProps[] results = GetAuxProps(token, UserGroupId, out availableEntityCount).ToArray();

            // Uses the same rules as entity paging: the current type is TypeFilter[0], Next is the
            // offset within it, and the filter shrinks by one each time a type is exhausted.
            bool isOverallOperationFinished = results.Count() + token.Next >= availableEntityCount;
            AuxPropsOperationToken outToken = new AuxPropsOperationToken();
            if (!isOverallOperationFinished)
            {
                outToken.Next = token.Next + results.Count();
                outToken.TypeFilter = token.TypeFilter;
            }
            else
            {
                outToken.Next = 0;
                outToken.TypeFilter = token.TypeFilter.Skip(1).ToArray();
            }
            outToken.ChunkSize = token.ChunkSize;

            EntityAuxPropsResult result = new EntityAuxPropsResult
            {
                EntityValues = results,
                OperationToken = outToken,
                IsOperationFinished = isOverallOperationFinished && outToken.TypeFilter.Length == 0
            };
            return result;
        }

        /// <summary>
        /// With an empty filter, the result is an empty sequence with a total of 0, which ends the
        /// paging.
        /// </summary>
        private IEnumerable<EntityAuxProps> GetAuxProps(AuxPropsOperationToken token, Guid userGroupId, out int totalEntityCount)
        {
            IEnumerable<EntityAuxProps> entityAuxProps = new List<EntityAuxProps>();
            totalEntityCount = 0;

            if (token.TypeFilter.Length != 0)
            {
                int entityType = token.TypeFilter[0];
                entityAuxProps = dataAccessServiceCache.GetEntityAuxProps(entityType, userGroupId, token.Next, token.ChunkSize, out totalEntityCount);
            }

            return entityAuxProps;
        }

        /// <summary>
        /// Fetches auxiliary properties once per entity type found among the ids, always under the
        /// session's user group.
        /// </summary>
        private EntityAuxProps[] RetrieveAuxPropsResult(IEnumerable<Guid> entityIds)
        {
            IDictionary<int, List<Guid>> access = GroupByEntityType(entityIds);
            List<EntityAuxProps> entityAuxProps = new List<EntityAuxProps>();
            foreach (int key in access.Keys)
            {
                entityAuxProps.AddRange(dataAccessServiceCache.GetEntityAuxProps(key, UserGroupId, access[key]));
            }
            return entityAuxProps.ToArray();
        }
    }
}
