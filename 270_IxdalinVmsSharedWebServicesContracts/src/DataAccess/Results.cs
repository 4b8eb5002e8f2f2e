/*
 * Result and continuation-token contracts for IDataAccessService's chunked reads. Each result
 * pairs a chunk of entries with a token and IsOperationFinished. The Next operations take only the
 * token, so a caller sends back exactly the token it received. FilteredEntityOperationToken is a
 * KnownType of EntityOperationToken, so it can travel where the base type is declared; InputFilter
 * travels as an EntityFilter the same way.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Where a chunked entity read goes on: the types still to read (the head one first), the
    /// offset in the head type and the chunk size.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FilteredEntityOperationToken))]
    public class EntityOperationToken
    {
        /// <summary>
        /// Example: with TypeFilter {3, 5}, Next 200 and ChunkSize 100, the next chunk holds
        /// entries 200 to 299 of type 3.
        /// </summary>
        [DataMember] public int Next { get; set; }
        [DataMember] public int ChunkSize { get; set; }
        [DataMember] public int[] TypeFilter { get; set; }
    }

    [DataContract]
    public class EntitiesResult
    {
        [DataMember] public Entity[] Entities { get; set; }
        [DataMember] public EntityOperationToken OperationToken { get; set; }
        [DataMember] public bool IsOperationFinished { get; set; }
    }

    /// <summary>
    /// Selects entities by type and display name; null means no restriction.
    /// </summary>
    [DataContract]
    [KnownType(typeof(InputFilter))]
    public class EntityFilter
    {
        /// <summary>
        /// Leaves both lists null and FilterType 0, so by the summary the filter restricts nothing.
        /// </summary>
        public EntityFilter()
        {
        }

        public EntityFilter(int[] entityTypes, string[] displayNames)
        {
            EntityTypes = entityTypes;
            DisplayNames = displayNames;
        }

        [DataMember] public int[] EntityTypes { get; set; }
        [DataMember] public string[] DisplayNames { get; set; }
        /// <summary>
        /// Marks the kind of filter; InputFilter sets it to FilterType.Input in both of its
        /// constructors.
        /// </summary>
        [DataMember] public int FilterType { get; set; }
    }

    /// <summary>
    /// An EntityFilter that also selects inputs by input type and number.
    /// </summary>
    [DataContract]
    public class InputFilter : EntityFilter
    {
        public InputFilter()
        {
            // DataContractSerializer does not run constructors, so on a received InputFilter,
            // FilterType holds whatever the sender wrote.
            FilterType = (int)DataAccess.FilterType.Input;
        }

        public InputFilter(int[] entityTypes, string[] displayNames, int[] inputTypes, int[] numbers)
            : base(entityTypes, displayNames)
        {
            FilterType = (int)DataAccess.FilterType.Input;
            InputTypes = inputTypes;
            Numbers = numbers;
        }

        [DataMember] public int[] InputTypes { get; set; }
        [DataMember] public int[] Numbers { get; set; }
    }

    [DataContract]
    public class FilteredEntityOperationToken : EntityOperationToken
    {
        /// <summary>
        /// Declared as EntityFilter, so an InputFilter placed here keeps its input lists only
        /// because of the KnownType on EntityFilter.
        /// </summary>
        [DataMember] public EntityFilter Filter { get; set; }
    }

    [DataContract]
    public class FilteredEntitiesResult
    {
        [DataMember] public Entity[] Entities { get; set; }
        [DataMember] public FilteredEntityOperationToken OperationToken { get; set; }
        [DataMember] public bool IsOperationFinished { get; set; }
    }

    [DataContract]
    public class LogicalTreeOperationToken
    {
        [DataMember] public int Next { get; set; }
        [DataMember] public int ChunkSize { get; set; }
        [DataMember] public Guid ItemToStartWith { get; set; }
        /// <summary>
        /// Holds two item ids, the one the walk started from and one to continue from, next to the
        /// Next offset.
        /// </summary>
        [DataMember] public Guid ItemToContinue { get; set; }
        [DataMember] public int MaxDepth { get; set; }
    }

    /// <summary>
    /// One node of the logical tree; IdOfAssociatedEntity is the entity the node shows.
    /// </summary>
    [DataContract]
    public class LogicalTreeItem
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid ParentId { get; set; }
        /// <summary>
        /// A node has its own Id apart from the entity it shows, so one entity can appear under
        /// several nodes, as GetIdsOfAssociatedLogicalTreeItems returns an array.
        /// </summary>
        [DataMember] public Guid IdOfAssociatedEntity { get; set; }
        [DataMember] public string DisplayName { get; set; }
    }

    [DataContract]
    public class LogicalTreeResult
    {
        [DataMember] public LogicalTreeItem[] Items { get; set; }
        [DataMember] public LogicalTreeOperationToken OperationToken { get; set; }
        [DataMember] public bool IsOperationFinished { get; set; }
    }

    [DataContract]
    public class AuxPropsOperationToken
    {
        /// <summary>
        /// Has the same fields as EntityOperationToken but is a separate type with no KnownType
        /// link, so the two are not interchangeable.
        /// </summary>
        [DataMember] public int Next { get; set; }
        [DataMember] public int ChunkSize { get; set; }
        [DataMember] public int[] TypeFilter { get; set; }
    }

    [DataContract]
    public class AuxPropDefinition
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public int EntityType { get; set; }
    }

    [DataContract]
    public class AuxPropDefinitionEx : AuxPropDefinition
    {
    }

    [DataContract]
    public class EntityAuxProps
    {
        [DataMember] public Guid EntityId { get; set; }
        [DataMember] public string[] Values { get; set; }
    }

    [DataContract]
    public class EntityAuxPropsResult
    {
        [DataMember] public EntityAuxProps[] EntityValues { get; set; }
        [DataMember] public AuxPropsOperationToken OperationToken { get; set; }
        [DataMember] public bool IsOperationFinished { get; set; }
    }

    [DataContract]
    public class DeviceTypeInfo
    {
        [DataMember] public string DeviceTypeId { get; set; }
        [DataMember] public string DeviceTypeName { get; set; }
        [DataMember] public string CategoryId { get; set; }
        [DataMember] public EventTypeInfo[] EventTypeInfos { get; set; }
    }

    [DataContract]
    public class EventTypeInfo
    {
        [DataMember] public string EventTypeId { get; set; }
        /// <summary>
        /// A second id for the same event type, kept beside EventTypeId.
        /// </summary>
        [DataMember] public string IdUsedInLogbook { get; set; }
    }

    [DataContract]
    public class DataAccessFault
    {
        [DataMember] public string Message { get; set; }
        /// <summary>
        /// FaultType lets a caller tell kinds of DataAccessFault apart without parsing Message.
        /// </summary>
        [DataMember] public DataAccessFaultType FaultType { get; set; }
    }

    /// <summary>
    /// Fault detail for a call the session's user group may not make.
    /// </summary>
    [DataContract]
    public class AuthorizationFault
    {
        /// <summary>
        /// Carries only Message; unlike DataAccessFault, it has no fault type.
        /// </summary>
        [DataMember] public string Message { get; set; }
    }
}
