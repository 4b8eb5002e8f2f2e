using System;

namespace ObjectRepository.TypeSystem.DataAttributes;

/// <summary>
/// Marks a data class whose changes go to the audit trail: its category, the display key of the
/// class (TypeName), the contexts its entries are shown in (Contexts, and the contexts of the
/// parent: ParentContexts or the classes of ContextClasses). Standalone is given true by classes
/// without contexts and false by classes listed within their contexts.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class AuditTrailClassAttribute : Attribute
{
	public AuditTrailClassAttribute(DomainCategory category, string typeName)
		: this(category, typeName, new ContextType[0], true)
	{
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, bool standalone)
		: this(category, typeName, new ContextType[0], standalone)
	{
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, ContextType[] contexts)
		: this(category, typeName, contexts, true)
	{
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, ContextType[] contexts, bool standalone)
	{
		Category = category;
		TypeName = typeName;
		Contexts = contexts ?? new ContextType[0];
		ParentContexts = new ContextType[0];
		ContextClasses = new Type[0];
		Standalone = standalone;
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, ContextType[] contexts, ContextType[] parentContexts)
		: this(category, typeName, contexts, parentContexts, true)
	{
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, ContextType[] contexts, ContextType[] parentContexts, bool standalone)
		: this(category, typeName, contexts, standalone)
	{
		ParentContexts = parentContexts ?? new ContextType[0];
	}

	public AuditTrailClassAttribute(DomainCategory category, string typeName, ContextType[] contexts, Type[] contextClasses, bool standalone)
		: this(category, typeName, contexts, standalone)
	{
		ContextClasses = contextClasses ?? new Type[0];
	}

	public DomainCategory Category { get; }

	public string TypeName { get; }

	public ContextType[] Contexts { get; }

	public ContextType[] ParentContexts { get; }

	public Type[] ContextClasses { get; }

	public bool Standalone { get; }
}

/// <summary>
/// Marks a member whose changes go to the audit trail: the domain meaning of its value, the display
/// key (Name), when the value is included, and optionally the converter that shows it, the category
/// it is listed under or the context it belongs to.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, Inherited = true)]
public class AuditTrailMemberAttribute : Attribute
{
	public AuditTrailMemberAttribute(DomainType domainType, string name)
		: this(domainType, name, IncludeMode.Default)
	{
	}

	public AuditTrailMemberAttribute(DomainType domainType, string name, IncludeMode includeMode)
	{
		DomainType = domainType;
		Name = name;
		IncludeMode = includeMode;
	}

	public AuditTrailMemberAttribute(DomainType domainType, string name, IncludeMode includeMode, ConverterType converterType)
		: this(domainType, name, includeMode)
	{
		ConverterType = converterType;
	}

	public AuditTrailMemberAttribute(DomainType domainType, string name, IncludeMode includeMode, DomainCategory category)
		: this(domainType, name, includeMode)
	{
		Category = category;
	}

	public AuditTrailMemberAttribute(DomainType domainType, string name, IncludeMode includeMode, ContextType context)
		: this(domainType, name, includeMode)
	{
		Context = context;
	}

	public DomainType DomainType { get; }

	public string Name { get; }

	public IncludeMode IncludeMode { get; }

	public ConverterType ConverterType { get; }

	public DomainCategory Category { get; }

	public ContextType Context { get; }
}
