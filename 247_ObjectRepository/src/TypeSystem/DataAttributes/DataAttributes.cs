using System;
using ObjectRepository.TypeSystem.MetaData;

namespace ObjectRepository.TypeSystem
{
    /// <summary>
    /// Base of the data attributes. TypeKey is the name a package, class or member code is made
    /// from; TypeManager fills it with the type or member name when the attribute leaves it empty.
    /// </summary>
    public abstract class DataAttribute : Attribute
    {
        public string TypeKey { get; set; }
    }

    /// <summary>
    /// Marks a DataObject class of a package. SecurityCheck is the class's own setting; Default
    /// means "as the nearest base class or the package", which TypeManager resolves into
    /// EffectiveSecurityCheck.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DataClassAttribute : DataAttribute
    {
        private Secured securityCheck = Secured.Default;
        private Secured effectiveSecurityCheck = Secured.Default;

        public DataClassAttribute(Type package)
        {
            Package = package;
        }

        /// <summary>Only for DataPackageAttribute: a package belongs to no package.</summary>
        protected DataClassAttribute()
        {
        }

        public Type Package { get; }

        public Secured SecurityCheck
        {
            get { return securityCheck; }
            set
            {
                securityCheck = value;
                effectiveSecurityCheck = value;
            }
        }

        public Secured EffectiveSecurityCheck
        {
            get { return effectiveSecurityCheck; }
            set { effectiveSecurityCheck = value; }
        }
    }

    /// <summary>
    /// Marks a package class (an IDataPackage) with its schema version and the packages it builds
    /// on; those are installed before it (TypeManager.GetOrderedPackages).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DataPackageAttribute : DataClassAttribute
    {
        private readonly Type[] dependingPackages;

        public DataPackageAttribute() : this(new Type[0]) { }

        public DataPackageAttribute(Type dependingPackage) : this(new Type[] { dependingPackage }) { }

        public DataPackageAttribute(Type[] dependingPackages)
        {
            this.dependingPackages = dependingPackages ?? new Type[0];
        }

        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }

        public Type[] GetDependingPackages()
        {
            return (Type[])dependingPackages.Clone();
        }
    }

    /// <summary>
    /// Marks a property as stored member. The value type comes from the property unless given
    /// (list members must give their element type). Binding says how a reference ties the two
    /// objects together; StorageMode whether the value lives in its own element (Stripe) or packed
    /// in the object's bit data (Embed: a small integer, BitIndex: an index into a lookup set).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public class DataMemberAttribute : DataAttribute
    {
        internal Type valueType;
        internal bool listMember;
        private ValueDataType valueDataType = ValueDataType.Null;

        public DataMemberAttribute() { }

        public DataMemberAttribute(Binding binding)
        {
            Binding = binding;
        }

        public DataMemberAttribute(Type valueType)
        {
            this.valueType = valueType;
        }

        public DataMemberAttribute(Type valueType, Binding binding)
        {
            this.valueType = valueType;
            Binding = binding;
        }

        public Binding Binding { get; set; } = Binding.Default;
        public StorageMode StorageMode { get; set; } = StorageMode.Default;
        public FetchMode FetchMode { get; set; } = FetchMode.Default;
        public bool IsObsolete { get; set; }
        /// <summary>The value can be large (documents, scripts).</summary>
        public bool IsLarge { get; set; }
        /// <summary>The value is loaded when it is first read, not with its object.</summary>
        public bool LazyLoad { get; set; }
        public bool CaseInsensitive { get; set; }
        /// <summary>Name of the member of the referenced class that keys the reference; referencing elements then keep their content.</summary>
        public string KeyMember { get; set; }
        /// <summary>Lookup sets are shared by the BitIndex members that give the same key.</summary>
        public string LookupKey { get; set; }
        /// <summary>Class key and package key the member code is made with; default: the declaring class and its package.</summary>
        public string ClassKey { get; set; }
        public string PackageKey { get; set; }

        /// <summary>The explicit data type, or the one of the value type once it is known.</summary>
        public ValueDataType ValueDataType
        {
            get
            {
                if (valueDataType == ValueDataType.Null && valueType != null && !listMember)
                    return ValueAccessor.GetValueDataType(valueType);
                return valueDataType;
            }
            set { valueDataType = value; }
        }

        public Type ValueType
        {
            get { return valueType; }
        }

        public bool ListMember
        {
            get { return listMember; }
        }

        public Type DeclaringClass { get; set; }
        public string MemberName { get; set; }

        public bool IsBitMember
        {
            get { return StorageMode == StorageMode.BitIndex || StorageMode == StorageMode.Embed; }
        }

        /// <summary>Set from a [Unique(Instant = true)]: duplicates are refused as soon as the value is set.</summary>
        public bool InstantUniqueDectection { get; set; }

        public Secured EffectiveSecurityCheck { get; internal set; } = Secured.Default;

        public bool HasFetchMode(FetchMode fetchMode)
        {
            return (FetchMode & fetchMode) == fetchMode;
        }
    }

    /// <summary>
    /// The hidden member that indexes the values of a BitIndex member (see TypeManager.RegisterLookupMember).
    /// </summary>
    public class LookupMemberAttribute : DataMemberAttribute
    {
        public LookupMemberAttribute(Type valueType) : base(valueType)
        {
        }
    }

    /// <summary>
    /// Gives a further property access to a member declared elsewhere (DeclaringClass, default the
    /// class itself) under the same TypeKey and data type; no new member code is made.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public class DataMemberReferenceAttribute : DataAttribute
    {
        internal Type valueType;
        internal bool listMember;

        public DataMemberReferenceAttribute() { }

        public DataMemberReferenceAttribute(Type declaringClass)
        {
            DeclaringClass = declaringClass;
        }

        public Type DeclaringClass { get; set; }
        public ValueDataType ValueDataType { get; set; } = ValueDataType.Null;
    }

    /// <summary>
    /// No two stored elements of the member may hold the same value. Instant reports a duplicate
    /// when the value is set instead of when the data is stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public class UniqueAttribute : DataValidationAttribute
    {
        public UniqueAttribute() : base(typeof(UniqueValidationHandler)) { }

        public bool Instant { get; set; }
    }

    /// <summary>
    /// The member must hold a value (a reference or content) as long as its object exists.
    /// TriggerStringEmpty refuses an empty string as well.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public class NotNullAttribute : DataValidationAttribute
    {
        public NotNullAttribute() : base(typeof(NotNullValidationHandler)) { }

        public bool TriggerStringEmpty { get; set; }
    }

    /// <summary>At most Limit objects of the class may be stored.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InstanceLimitAttribute : DataValidationAttribute
    {
        public InstanceLimitAttribute(int limit) : base(typeof(InstanceLimitValidationHandler))
        {
            Limit = limit;
        }

        public int Limit { get; }
    }
}
