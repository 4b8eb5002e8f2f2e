/*
 * Service contract for reading configuration in chunks. Each First operation takes a chunk size
 * and returns a result with entries, a token and IsOperationFinished. The matching Next operation
 * takes that token and returns the following chunk. Operations with a FaultContract report errors
 * as a typed DataAccessFault or AuthorizationFault; the rest declare no fault.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess
{
    using System;
    using System.ServiceModel;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Reads the configuration's entities, the logical tree, auxiliary properties and the
    /// directive denials of the session's user group, in chunks.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IDataAccessService
    {
        /// <summary>
        /// Pass the returned OperationToken to GetEntitiesNext while IsOperationFinished is false.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntitiesResult GetEntitiesFirst(EntityType[] typeFilter, int chunkSize);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntitiesResult GetEntitiesNext(EntityOperationToken token);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        Entity[] GetEntitiesByIds(Guid[] entityIds);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        Entity[] GetEntitiesByLogicalNumbers(int[] logicalNumbers, int entityType);

        /// <summary>
        /// Has no Next of its own: its token is an EntityOperationToken, which only GetEntitiesNext
        /// accepts. Because typeFilter is an int[], it can name types that EntityType lacks.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntitiesResult GetAllEntitiesFirst(int[] typeFilter, int chunkSize);

        /// <summary>
        /// The filter travels inside the returned FilteredEntityOperationToken, so
        /// GetEntitiesByFilterNext needs no filter argument.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        FilteredEntitiesResult GetEntitiesByFilterFirst(EntityFilter filter, int chunkSize);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        FilteredEntitiesResult GetEntitiesByFilterNext(FilteredEntityOperationToken token);

        /// <summary>
        /// Neither this nor GetAuthenticatedSessionInfo declares a fault contract, so a
        /// DataAccessFault cannot reach the client as a typed fault from them.
        /// </summary>
        [OperationContract]
        AuthenticationGroupEntity GetLoggedInUsersGroup();

        [OperationContract]
        AuthenticatedSessionInfo GetAuthenticatedSessionInfo();

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        AuxPropDefinition[] GetAuxPropDefinitions(EntityType[] typeFilter);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        AuxPropDefinitionEx[] GetAllAuxPropDefinitions(int[] typeFilter);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntityAuxPropsResult GetEntityAuxPropsFirst(EntityType[] typeFilter, int chunkSize);

        /// <summary>
        /// Both aux-prop First calls continue through GetEntityAuxPropsNext, the only operation
        /// that takes an AuxPropsOperationToken.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntityAuxPropsResult GetAllEntityAuxPropsFirst(int[] typeFilter, int chunkSize);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntityAuxPropsResult GetEntityAuxPropsNext(AuxPropsOperationToken operationToken);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        EntityAuxProps[] GetEntityAuxProps(Guid[] entityIds);

        /// <summary>
        /// The returned LogicalTreeOperationToken has fields for itemToStartWith and maxDepth, so
        /// GetLogicalTreeNext takes only the token.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        LogicalTreeResult GetLogicalTreeFirst(Guid itemToStartWith, int maxDepth, int chunkSize);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        LogicalTreeResult GetLogicalTreeNext(LogicalTreeOperationToken token);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        Guid[] GetIdsOfAssociatedLogicalTreeItems(Guid entityId);

        [OperationContract]
        AuthenticationGroup[] GetUserGroups();

        /// <summary>
        /// This is the only operation that declares AuthorizationFault.
        /// </summary>
        [OperationContract, FaultContract(typeof(AuthorizationFault))]
        ClientDirectives[] GetClientDirectives(Guid[] userGroupIds);

        /// <summary>
        /// Group ids and bit length come only in this first reply. GetDirectiveDenialsNext and
        /// GetDirectiveDenialsByEntityIds return bare DirectiveDenialResults, so their masks are
        /// read with the group order kept from here.
        /// </summary>
        [OperationContract, FaultContract(typeof(DataAccessFault))]
        FirstDirectiveDenialResults GetDirectiveDenialsFirst(int maxChunkSize);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        DirectiveDenialResults GetDirectiveDenialsNext(DenialsOperationToken token);

        [OperationContract]
        DirectiveDenialResults[] GetDirectiveDenialsByEntityIds(Guid[] entityIds);

        [OperationContract]
        EntityType[] GetEntityTypes();

        [OperationContract]
        string[] GetAllEntityTypes();

        [OperationContract]
        EntityTypeAll GetFirstOfAllEntityTypes();

        [OperationContract]
        RecorderType[] GetRecorderTypes();

        [OperationContract]
        EncoderFamily[] GetEncoderFamilies();

        [OperationContract]
        InputType[] GetInputTypes();

        [OperationContract]
        Directive[] GetDirectives();

        [OperationContract]
        CredentialHolderResult[] GetCredentialHolders(CredentialHolderQueryParameters[] queryParameters);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        string GetInternalName();

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        DeviceTypeInfo GetDeviceTypeInfoByDeviceId(Guid objectId);

        [OperationContract, FaultContract(typeof(DataAccessFault))]
        DeviceTypeInfo[] GetDeviceTypeInfos(string[] deviceTypeIds);

        [OperationContract]
        bool IsFeatureLicensed(string featureName);
    }
}
