/*
 * Builds one process-wide registry that maps repository data classes, their attributed properties
 * and methods, and their packages to 64-bit TypeCode values computed from string type keys.
 * RegisterPackage takes a type marked with DataPackageAttribute. It registers that type first,
 * then every DataObject subclass in the same assembly whose DataClassAttribute names it, giving
 * each attributed member a code. After that it recomputes the derived tables in a fixed order:
 * registered class codes, descendant codes and effective security, inherited member codes, then
 * bit-data and lookup members. All state sits in static tables shared by every caller, and Reset
 * empties them and registers MetaPackage again. Validation handlers and conflict resolvers are
 * kept here as well.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem.MetaData;
using ObjectRepository.Elements;
using ObjectRepository.Serialization;

using log4net;

namespace ObjectRepository.TypeSystem
{
	public class TypeManager
	{
		/// <summary>
		/// Keyed by MemberInfo (a Type, PropertyInfo or accessor MethodInfo). Each value is an
		/// ArrayList whose first element is that item's own code. For class types,
		/// CollectDerivedTypeInfo appends the codes of registered subclasses after it.
		/// </summary>
		private	static Hashtable _typeCodes;
		/// <summary>
		/// Maps a class code to its Type. Its values are the set that GetPackages and
		/// GetPackageClasses scan, so it lists every registered class and package.
		/// </summary>
		private	static Hashtable _classTypes;
		/// <summary>
		/// Maps the simple Type.Name to the Type. Names must be unique across all packages, and
		/// RegisterDataClass throws on a repeat.
		/// </summary>
		private	static Hashtable _classNames;
		/// <summary>
		/// Maps a code to its DataMemberAttribute. It holds one entry per class (built from the
		/// class type), one per member, and the synthetic bit-data and lookup entries.
		/// </summary>
		private	static Hashtable _dataMemberAttributes;
		/// <summary>
		/// Holds both DataClassAttribute and DataPackageAttribute values under class codes.
		/// GetClassAttribute and GetPackageAttribute tell them apart only by their as-casts.
		/// </summary>
		private	static Hashtable _dataClassAttributes;
		/// <summary>
		/// Maps a class type to the codes registered directly on it, never including the class's
		/// own code.
		/// </summary>
		private	static Hashtable _memberCodes;
		/// <summary>
		/// Maps a class type to a sorted TypeCode[] that merges its class code with the member
		/// codes of the class and of its DataObject-derived bases.
		/// </summary>
		private	static Hashtable _derivedMemberCodes;
		/// <summary>
		/// Receives every type passed to RegisterDataClass. RegisterBitDataMember walks its
		/// Children to reach subclasses.
		/// </summary>
		private static InheritanceGraph inheritanceGraph;
		/// <summary>
		/// Maps an interface to the list of registered types that implement it, filled by
		/// RegisterInterfaces.
		/// </summary>
		private static Hashtable _typesByInterfaces;
		/// <summary>
		/// Maps a type to its IConflictResolver instances in registration order.
		/// </summary>
		private	static Hashtable _conflictResolvers;
		/// <summary>
		/// Maps a class or member code to an ArrayList of DataValidationAttribute.
		/// </summary>
		private	static Hashtable _validationAttributes;
		/// <summary>
		/// Holds one handler instance per handler type, shared by every attribute that names that
		/// type.
		/// </summary>
		private	static Hashtable _validationHandlers;
		/// <summary>
		/// Only the keys matter here; every value is null. CollectRegisteredClassCodes replaces the
		/// whole table after each package.
		/// </summary>
		private	static Hashtable _registeredClassCodes;
		/// <summary>
		/// Maps the code of a BitIndex member to the code of the lookup member created for it.
		/// </summary>
		private static Dictionary<TypeCode, TypeCode> _lookupCodes;

		/// <summary>
		/// The capacities passed here are only initial sizes. MetaPackage is registered before any
		/// caller can register its own packages.
		/// </summary>
		static TypeManager()
		{
			_typeCodes = new Hashtable(10000);
			_classTypes = new Hashtable(1000);
			_classNames = new Hashtable(1000);
			_dataMemberAttributes = new Hashtable(10000);
			_dataClassAttributes = new Hashtable(1000);
			_memberCodes = new Hashtable(10000);
			_derivedMemberCodes = new Hashtable(10000);
			inheritanceGraph = new InheritanceGraph();
			_typesByInterfaces = new Hashtable();
			_conflictResolvers = new Hashtable();
			_validationAttributes = new Hashtable();
			_validationHandlers = new Hashtable();
			_registeredClassCodes = new Hashtable();
			_lookupCodes = new Dictionary<TypeCode, TypeCode>();

			RegisterPackage(typeof(MetaPackage));
		}

		/// <summary>
		/// Cleared tables are reused, but the inheritance graph is replaced. _lookupCodes is
		/// cleared as well, so lookup mappings are rebuilt when packages are registered again.
		/// </summary>
		public static void Reset()
		{
			_typeCodes.Clear();
			_classTypes.Clear();
			_classNames.Clear();
			_dataMemberAttributes.Clear();
			_dataClassAttributes.Clear();
			_memberCodes.Clear();
			_derivedMemberCodes.Clear();
			inheritanceGraph = new InheritanceGraph();
			_typesByInterfaces.Clear();
			_conflictResolvers.Clear();
			_validationAttributes.Clear();
			_validationHandlers.Clear();
			_registeredClassCodes.Clear();
			_lookupCodes.Clear();

			// Registers MetaPackage again, so the state after Reset matches the state after the
			// static constructor.
			RegisterPackage(typeof(MetaPackage));
		}

		public static InheritanceGraph InheritanceGraph
		{
			get
			{
				return inheritanceGraph;
			}
		}

		/// <summary>
		/// Returns only the item's own code, which is the first list element, and ignores any
		/// descendant codes appended for class types. It returns TypeCode.Null for a member that
		/// was never registered.
		/// </summary>
		public static TypeCode GetMemberCode(MemberInfo memberInfo)
		{
			ArrayList codes = _typeCodes[memberInfo] as ArrayList;
			if (codes == null)
				return TypeCode.Null;
			return (TypeCode) codes[0];
		}

		/// <summary>
		/// Recomputes the entry for every registered class, not only those of the newest package,
		/// because new classes can derive from older ones. RegisterPackage calls it twice, since
		/// bit-data and lookup codes are added to _memberCodes after the first pass.
		/// </summary>
		private static void CollectDerivedMemberCodes()
		{
			_derivedMemberCodes.Clear();
			foreach (TypeCode classCode in GetRegisteredClassCodes())
			{
				Type classType = GetClassType(classCode);
				_derivedMemberCodes[classType] = _GetDerivedMemberCodes(classType);
			}
		}

		/// <summary>
		/// Returns null for a type that has no entry, meaning it is not a registered class.
		/// </summary>
		public static TypeCode[] GetMemberCodes(Type classType)
		{
			return (TypeCode[]) _derivedMemberCodes[classType];
		}

		/// <summary>
		/// Returns only the codes registered on the class itself, with the class code placed first.
		/// For example, the list [m1, m2] becomes [class, m1, m2]. A class with no member codes
		/// yields an empty array, not even its class code.
		/// </summary>
		public static TypeCode[] GetDeclaringMemberCodes(Type classType)
		{
			ArrayList codes = _memberCodes[classType] as ArrayList;
			if (codes == null)
				return new TypeCode[0];
			TypeCode[] result = new TypeCode[codes.Count + 1];
			result[0] = GetClassCode(classType);
			codes.CopyTo(result, 1);
			return result;
		}

		/// <summary>
		/// A code is kept only if its attribute's Binding contains every flag in binding. A binding
		/// of zero therefore keeps everything. The class's own code is tested too, through the
		/// DataMemberAttribute that RegisterDataClass stores for it.
		/// </summary>
		public static ICollection GetMemberCodes(Type classType, Binding binding)
		{
			ArrayList codes = new ArrayList();
			foreach (TypeCode tC in GetMemberCodes(classType))
			{
				DataMemberAttribute attr = GetMemberAttribute(tC);
				if ((attr.Binding & binding) != binding)
					continue;
				codes.Add(tC);
			}
			return codes;
		}

		/// <summary>
		/// Codes are boxed as ulong so that Contains and Sort compare plain numbers. The loop
		/// climbs BaseType while the base still derives from DataObject, so DataObject itself
		/// contributes nothing. A code inherited from several levels is added once. Because the
		/// result is sorted ascending, the class code need not come first.
		/// </summary>
		private static TypeCode[] _GetDerivedMemberCodes(Type classType)
		{
			ArrayList codes = new ArrayList();
			codes.Add((ulong) GetClassCode(classType));
			while (true)
			{
				ArrayList classCodes = _memberCodes[classType] as ArrayList;
				if (classCodes != null)
				{
					foreach (TypeCode typeCode in classCodes)
						if (!codes.Contains((ulong)typeCode))
							codes.Add((ulong)typeCode);
				}
				classType = classType.BaseType;
				if (!classType.IsSubclassOf(typeof(DataObject)))
					break;
			}
			codes.Sort();
			TypeCode[] result = new TypeCode[codes.Count];
			for (int i = 0; i < codes.Count; i++)
				result[i] = (TypeCode) (ulong) codes[i];
			return result;
		}

		/// <summary>
		/// Returns the key view of the current table. CollectRegisteredClassCodes swaps in a new
		/// table, so a collection obtained earlier keeps the older set.
		/// </summary>
		public static ICollection GetRegisteredClassCodes()
		{
			return _registeredClassCodes.Keys;
		}

		public static bool IsClassCodeRegistered(TypeCode classCode)
		{
			return _registeredClassCodes.Contains(classCode);
		}

		/// <summary>
		/// Hashtable.Add throws if two registered classes share a code.
		/// </summary>
		private static void CollectRegisteredClassCodes()
		{
			_registeredClassCodes = new Hashtable();
			foreach(Type package in GetPackages())
				foreach(Type classType in GetPackageClasses(package))
					_registeredClassCodes.Add(GetClassCode(classType), null);
		}

		/// <summary>
		/// Puts the class codes first, then each member code once. Codes inherited by several
		/// classes are merged through the hashtable keys, and each class's own code is skipped.
		/// </summary>
		public static ICollection GetRegisteredMemberCodes()
		{
			ArrayList result = new ArrayList(GetRegisteredClassCodes());
			Hashtable memberCodes = new Hashtable();
			foreach (Type package in GetPackages())
				foreach (Type classType in GetPackageClasses(package))
					foreach (TypeCode memberCode in GetMemberCodes(classType))
			{
				if (GetClassCode(classType) != memberCode)
					memberCodes[memberCode] = null;
			}
			result.AddRange(memberCodes.Keys);
			return result;
		}

		/// <summary>
		/// Unlike GetRegisteredMemberCodes, class codes come in through GetMemberCodes, and
		/// everything is merged into one unordered set. A null ignoreTypes excludes nothing.
		/// </summary>
		public static ICollection GetRegisteredClassAndMemberCodes(HashSet<Type> ignoreTypes)
		{
			ArrayList result = new ArrayList();
			Hashtable memberCodes = new Hashtable();
			foreach (Type package in GetPackages())
				foreach (Type classType in GetPackageClasses(package))
					if (ignoreTypes==null || !ignoreTypes.Contains(classType))
					{
						foreach (TypeCode memberCode in GetMemberCodes(classType))
							memberCodes[memberCode] = null;
					}
			result.AddRange(memberCodes.Keys);
			return result;
		}

		/// <summary>
		/// Reads the same storage as GetMemberCode and returns TypeCode.Null for an unregistered
		/// type.
		/// </summary>
		public static TypeCode GetClassCode(Type classType)
		{
			ArrayList codes = _typeCodes[classType] as ArrayList;
			if (codes == null)
				return TypeCode.Null;
			return (TypeCode) codes[0];
		}

		/// <summary>
		/// There are three cases. DataObject yields every registered class code. A class yields its
		/// own code followed by its descendants' codes from CollectDerivedTypeInfo. An interface
		/// yields the merged codes of all types recorded as implementing it. An unregistered class
		/// or an unimplemented interface throws.
		/// </summary>
		public static TypeCode[] GetClassCodes(Type classType)
		{
			ArrayList codes;
			if (classType == typeof(DataObject))
			{
				ICollection registeredCodes = GetRegisteredClassCodes();
				TypeCode[] allCodes = new TypeCode[registeredCodes.Count];
				registeredCodes.CopyTo(allCodes,0);
				return allCodes;
			}
			if (!classType.IsInterface)
			{
				codes = _typeCodes[classType] as ArrayList;
				if (codes == null)
					throw new RepositoryException("type code for system type: " + classType.Name + " not registered!");
			}
			else
			{
				ArrayList interfaceImplementations = _typesByInterfaces[classType] as ArrayList;
				if (interfaceImplementations == null)
					throw new RepositoryException("non of the registered data classes implement the interface: " + classType.Name + "!");
				codes = new ArrayList();
				foreach (Type interfaceImplementation in interfaceImplementations)
					foreach (TypeCode typeCode in (_typeCodes[interfaceImplementation] as ArrayList))
						if (!codes.Contains(typeCode))
							codes.Add(typeCode);
			}
			TypeCode[] result = new TypeCode[codes.Count];
			codes.CopyTo(result);
			return result;
		}

		/// <summary>
		/// Also returns the attribute built for a class code, since classes and members share this
		/// table.
		/// </summary>
		public static DataMemberAttribute GetMemberAttribute(TypeCode typeCode)
		{
			return (DataMemberAttribute) _dataMemberAttributes[typeCode];
		}

		/// <summary>
		/// Also returns package attributes, which GetPackages relies on to recognise packages.
		/// </summary>
		public static DataClassAttribute GetClassAttribute(TypeCode typeCode)
		{
			return _dataClassAttributes[typeCode] as DataClassAttribute;
		}

		/// <summary>
		/// Returns null for a class code, because its stored attribute is not a
		/// DataPackageAttribute.
		/// </summary>
		public static DataPackageAttribute GetPackageAttribute(TypeCode typeCode)
		{
			return _dataClassAttributes[typeCode] as DataPackageAttribute;
		}

		public static DataPackageAttribute GetPackageAttribute(Type packageType)
		{
			TypeCode packageCode = GetClassCode(packageType);
			return GetPackageAttribute(packageCode);
		}

		public static Type GetClassType(TypeCode typeCode)
		{
			return _classTypes[typeCode] as Type;
		}

		public static Type GetClassType(string className)
		{
			return _classNames[className] as Type;
		}

		/// <summary>
		/// Considers only exported types carrying exactly one non-inherited DataPackageAttribute.
		/// RegisterPackage skips any that are already registered.
		/// </summary>
		public static void RegisterPackages(Assembly assembly)
		{
			foreach (Type type in assembly.GetExportedTypes())
				if (type.GetCustomAttributes(typeof(DataPackageAttribute), false).Length == 1)
					RegisterPackage(type);
		}

		/// <summary>
		/// The package is registered first so that its code and TypeKey exist before class codes
		/// are built from them. Every type in the assembly is then inspected. An attributed type
		/// that does not derive from DataObject throws, unless it is a package or one of the four
		/// listed names. Attributed DataObject subclasses are registered only when their attribute
		/// names this package. The closing collect steps must run in this order, because each one
		/// reads tables filled by the one before.
		/// </summary>
		public static void RegisterPackage(Type packageType)
		{
			// Makes repeated registration of the same package a no-op.
			if (_typeCodes.Contains(packageType))
				return;
			DataPackageAttribute[] attrs = packageType.GetCustomAttributes(typeof(DataPackageAttribute), false) as DataPackageAttribute[];
			if (attrs.Length == 0)
				throw new RepositoryException("class: " + packageType.Name + " is not equipped with a data package attribute!");

			RegisterDataClass(packageType, TypeCode.Null, packageType, attrs[0]);
			TypeCode packageCode = GetClassCode(packageType);

			// handle additional class declarations
			Assembly packageAssembly = Assembly.GetAssembly(packageType);
			foreach(Type classType in packageAssembly.GetTypes())
			{
				DataClassAttribute[] classAttrs = classType.GetCustomAttributes(typeof(DataClassAttribute),false) as DataClassAttribute[];
				if (classAttrs.Length != 0 && !classType.IsSubclassOf(typeof(DataObject)))
				{
					if (!(classAttrs[0] is DataPackageAttribute) &&
                        !classType.Name.Equals("FavoritesTreeNode") && !classType.Name.Equals("FavoritesTreeRoot") &&
                        !classType.Name.Equals("StructureNode") && !classType.Name.Equals("StructureRoot"))
                        throw new RepositoryException("class: " + classType.Name + " is not derived from DataObject class!");
				}
				else if (classAttrs.Length == 1 && classAttrs[0].Package == packageType)
					RegisterDataClass(classType, packageCode, packageType, classAttrs[0]);

			}
			CollectRegisteredClassCodes();
			// Needs the fresh registered class codes, because it walks them to compute effective
			// security.
			CollectDerivedTypeInfo();
			CollectDerivedMemberCodes();
			// now collect bit member codes
			CollectBitMemberCodes(packageType);
			// now update derived member codes;
			CollectDerivedMemberCodes();
		}

		/// <summary>
		/// Looks only at classes of this package, but includes the members they inherit. Every
		/// BitIndex or Embed member gives its class, and all subclasses, a bit-data member. Embed
		/// members must have the SerializedSize value data type. BitIndex members also get a lookup
		/// member.
		/// </summary>
		private static void CollectBitMemberCodes(Type packageType)
		{
			foreach (Type classType in GetPackageClasses(packageType))
			{
				foreach (TypeCode childCode in GetMemberCodes(classType))
				{
					DataMemberAttribute memberAttr = GetMemberAttribute(childCode);
					if (memberAttr.StorageMode != StorageMode.BitIndex && memberAttr.StorageMode != StorageMode.Embed)
						continue;
					RegisterBitDataMember(classType);
					if (memberAttr.StorageMode == StorageMode.Embed)
						if (memberAttr.ValueDataType != ValueDataType.SerializedSize)
							throw new RepositoryException(string.Format("embedded bit data member '{0}.{1}' is declared other than integer", memberAttr.DeclaringClass.Name, memberAttr.MemberName));
					if (memberAttr.StorageMode == StorageMode.BitIndex)
						RegisterLookupMember(childCode, memberAttr, packageType);
				}
			}
		}

		/// <summary>
		/// The bit-data code is the bitwise complement of the class code. The presence check means
		/// a class gets it once, even with several bit members or when reached again through a
		/// parent. The recursion then gives each subclass in the inheritance graph its own bit-data
		/// code, derived from its own class code.
		/// </summary>
		private static void RegisterBitDataMember(Type classType)
		{
			TypeCode classCode = GetClassCode(classType);
			TypeCode bitCode = GetBitDataCode(classCode);
			if (_dataMemberAttributes.Contains(bitCode))
				return;
			DataMemberAttribute attr = new DataMemberAttribute(typeof(byte[]));
			// The name looks like "Order.$BITDATA$". The value type is a byte array.
			attr.MemberName = string.Format("{0}.{1}", classType.Name, "$BITDATA$");
			_dataMemberAttributes.Add(bitCode, attr);
			ArrayList memberCodes = _memberCodes[classType] as ArrayList;
			if (memberCodes == null)
			{
				memberCodes = new ArrayList();
				_memberCodes[classType] = memberCodes;
			}
			memberCodes.Add(bitCode);
			foreach (Type derivedType in InheritanceGraph.Children(classType))
				RegisterBitDataMember(derivedType);
		}

		/// <summary>
		/// The lookup code is derived in one of three ways. An explicit LookupKey gives a member
		/// code under the class key "$LOOKUP$" in the package, so members sharing that key and
		/// value data type share one lookup. A Reference member without a key uses the key
		/// "$REFERENCE$" in the same way. Any other member gets the complement of its own code,
		/// private to that member.
		/// </summary>
		private static void RegisterLookupMember(TypeCode memberCode, DataMemberAttribute memberAttr, Type packageType)
		{
			TypeCode lookupMemberCode;
			if (memberAttr.LookupKey == null)
			{
				DataPackageAttribute packageAttr = GetPackageAttribute(packageType);
				string packageKey = packageAttr.TypeKey;
				if (memberAttr.ValueDataType == ValueDataType.Reference)
					lookupMemberCode = CreateMemberCode(packageKey, "$LOOKUP$", "$REFERENCE$", memberAttr.ValueType);
				else
					lookupMemberCode = (TypeCode) ~(ulong)memberCode;
			}
			else
			{
				DataPackageAttribute packageAttr = GetPackageAttribute(packageType);
				string packageKey = packageAttr.TypeKey;
				lookupMemberCode = CreateMemberCode(packageKey, "$LOOKUP$", memberAttr.LookupKey, memberAttr.ValueType);
			}
			// The first mapping for a member code wins, and a later call returns before anything
			// is created.
			if (_lookupCodes.ContainsKey(memberCode))
				return;
			_lookupCodes.Add(memberCode, lookupMemberCode);
			// A shared lookup code gets its attribute, its member-list entry and its Unique
			// validation only once. They are attached to the declaring class of the first member
			// that produced it.
			if (_dataMemberAttributes.Contains(lookupMemberCode))
				return;
			LookupMemberAttribute attr = new LookupMemberAttribute(memberAttr.valueType);
			attr.MemberName = string.Format("{0} [Lookup]", memberAttr.LookupKey ?? memberAttr.MemberName);
			_dataMemberAttributes.Add(lookupMemberCode, attr);
			ArrayList lookupMemberCodes = _memberCodes[memberAttr.DeclaringClass] as ArrayList;
			if (lookupMemberCodes == null)
			{
				lookupMemberCodes = new ArrayList();
				_memberCodes[memberAttr.DeclaringClass] = lookupMemberCodes;
			}
			lookupMemberCodes.Add(lookupMemberCode);
			// The Unique validation is registered through RegisterValidationHandler, so the entry
			// is the same ArrayList form that GetValidationAttributes expects.
			RegisterValidationHandler(lookupMemberCode, new UniqueAttribute());
		}

		/// <summary>
		/// Applying the complement twice gives back the class code.
		/// </summary>
		public static TypeCode GetBitDataCode(TypeCode classCode)
		{
			return (TypeCode) ~(ulong)classCode;
		}

		/// <summary>
		/// Returns TypeCode.Null for members without a lookup, such as non-BitIndex members.
		/// </summary>
		internal static TypeCode GetLookupCode(TypeCode memberCode)
		{
			TypeCode lookupCode;
			if (_lookupCodes.TryGetValue(memberCode, out lookupCode))
				return lookupCode;
			return TypeCode.Null;
		}

		/// <summary>
		/// Contains uses Attribute.Equals, which compares field values, so an equal attribute is
		/// stored once per code. The handler type is instantiated once, through its public
		/// parameterless constructor, and that instance is shared by all codes.
		/// </summary>
		private static void RegisterValidationHandler(TypeCode typeCode, DataValidationAttribute validationAttribute)
		{
			if (!_validationAttributes.Contains(typeCode))
				_validationAttributes.Add(typeCode, new ArrayList());
			if (!((ArrayList)_validationAttributes[typeCode]).Contains(validationAttribute))
				((ArrayList)_validationAttributes[typeCode]).Add(validationAttribute);
			if (!_validationHandlers.Contains(validationAttribute.HandlerType))
				_validationHandlers.Add(validationAttribute.HandlerType, Activator.CreateInstance(validationAttribute.HandlerType, false));
		}

		/// <summary>
		/// Returns a new array, which is empty when the code has no validation.
		/// </summary>
		public static DataValidationAttribute[] GetValidationAttributes(TypeCode typeCode)
		{
			ArrayList attrs = _validationAttributes[typeCode] as ArrayList;
			if (attrs != null)
				return attrs.ToArray(typeof(DataValidationAttribute)) as DataValidationAttribute[];
			else
				return new DataValidationAttribute[0];
		}

		/// <summary>
		/// Returns the first attribute, in registration order, whose type equals attributeType or
		/// derives from it. It returns null if there is none.
		/// </summary>
		public static DataValidationAttribute GetValidationAttribute(TypeCode typeCode, Type attributeType)
		{
			if (!_validationAttributes.Contains(typeCode))
				return null;
			foreach (DataValidationAttribute attr in (ICollection)_validationAttributes[typeCode])
				if (attr.GetType() == attributeType || attr.GetType().IsSubclassOf(attributeType))
					return attr;
			return null;
		}

		/// <summary>
		/// Returns null when no registered attribute names this handler type.
		/// </summary>
		internal static ValidationHandler GetValidationHandler(Type handlerType)
		{
			return _validationHandlers[handlerType] as ValidationHandler;
		}

		public static ICollection GetValidationHandlers()
		{
			return _validationHandlers.Values;
		}

		/// <summary>
		/// The TypeKey defaults to the class name. The type is added to the inheritance graph and
		/// the interface map before any codes exist for it.
		/// </summary>
		private static void RegisterDataClass(Type classType, TypeCode packageCode, Type packageType, DataClassAttribute dataClassAttr)
		{
			SetTypeKey(dataClassAttr, classType.Name);
			inheritanceGraph.AddType(classType);
			RegisterInterfaces(classType);
			if (dataClassAttr.Package != packageType && classType != packageType)
				return;
			// RegisterClassCode records the class code in _typeCodes. The checks after it reject a
			// second class with the same name and a code already used by another class.
			TypeCode classCode = RegisterClassCode(dataClassAttr, classType, packageCode);
			if (_classNames.Contains(classType.Name))
				throw new RepositoryException("error while registering package '" + packageType.Name + "': class '" + classType.Name + "' already registered within a different package!");
			_classNames[classType.Name] = classType;
			if (_classTypes.Contains(classCode))
				throw new RepositoryException("class: '" + classType.Name + "' can't be registered, because the classType code: " + classCode + " was used before: " + GetClassType(classCode).Name);
			
			_classTypes.Add(classCode, classType);
			_dataClassAttributes.Add(classCode, dataClassAttr);

			// Every class also gets a DataMemberAttribute under its class code. This lets class
			// codes be filtered by binding in the same way as member codes.
			DataMemberAttribute memberAttr = new DataMemberAttribute(classType);
						
			_dataMemberAttributes.Add(classCode, memberAttr);
			// Class-level validation attributes are registered under the class code.
			DataValidationAttribute[] validationAttrs = (DataValidationAttribute[]) classType.GetCustomAttributes(typeof(DataValidationAttribute), false);
			foreach (DataValidationAttribute validationAttr in validationAttrs)
			{
				ExtentValidationAttribute(memberAttr, validationAttr);
				RegisterValidationHandler(classCode, validationAttr);
			}
			// Only non-package classes have members registered. It takes two passes over the
			// declared members. The first registers every DataMember, so a DataMemberReference in
			// the second pass can find a referenced member declared anywhere in the same class.
			if (!(dataClassAttr is DataPackageAttribute))
			{
				string packageKey = GetPackageAttribute(packageCode).TypeKey;
				foreach (MemberInfo memberInfo in classType.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					RegisterDataMember(classType, memberInfo, dataClassAttr.TypeKey, packageKey);
				}
				foreach (MemberInfo memberInfo in classType.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					RegisterDataMemberReference(classType, classCode, memberInfo);
				}
			}
			else // DataPackage
				packageCode = classCode;
		}

		/// <summary>
		/// A package uses its own TypeKey as the package key, and a class uses its package's
		/// TypeKey. CreateClassCode treats equal class and package keys as a package.
		/// </summary>
		private static TypeCode RegisterClassCode(DataClassAttribute dataClassAttr, Type classType, TypeCode packageCode)
		{
			string packageKey;
			if (dataClassAttr is DataPackageAttribute)
				// its a package declaration
				packageKey = dataClassAttr.TypeKey;
			else
				// its a class declaration, the second code part is the package type
				packageKey = GetPackageAttribute(packageCode).TypeKey;
			TypeCode classCode = CreateClassCode(packageKey, dataClassAttr.TypeKey);
			RegisterTypeCode(classType, classType, classCode);
			return classCode;
		}

		/// <summary>
		/// Reuses a member code that is already registered rather than creating one. With no
		/// DeclaringClass, the code is computed from this class's code. Otherwise it is computed
		/// from the named class, which must already be registered. Registering it on this class
		/// adds the foreign code to this class's members.
		/// </summary>
		private static void RegisterDataMemberReference(Type classType, TypeCode classCode, MemberInfo memberInfo)
		{
			DataMemberReferenceAttribute[] attrs = memberInfo.GetCustomAttributes(typeof(DataMemberReferenceAttribute), false) as DataMemberReferenceAttribute[];
			if ((memberInfo.MemberType == MemberTypes.Method || memberInfo.MemberType == MemberTypes.Property) && attrs.Length == 1)
			{
				if (attrs[0].DeclaringClass == null)
					attrs[0].DeclaringClass = classType;
				else
					classCode = GetClassCode(attrs[0].DeclaringClass);
				if (classCode == TypeCode.Null)
					throw new RepositoryException("TypeCode for declaring class: " + attrs[0].DeclaringClass.ToString() + " not registered!");

				// get property member (get)
				MethodInfo mInfo = GetPropertyMember(memberInfo);

				// Infers the value data type from the accessor only when the attribute leaves it
				// Null.
				if (attrs[0].ValueDataType == ValueDataType.Null)
					attrs[0].ValueDataType = ExtractValueDataType(mInfo, ref attrs[0].valueType, ref attrs[0].listMember);

				SetTypeKey(attrs[0], memberInfo.Name);

				TypeCode memberCode = CreateMemberCode(classCode, attrs[0].TypeKey, attrs[0].ValueDataType);

				DataMemberAttribute attr = GetMemberAttribute(memberCode);
				// The referenced member must already carry a DataMemberAttribute with exactly this
				// computed code.
				if (attr == null)
					throw new RepositoryException("Matching member attribute not found for DataMemberReference: " + memberInfo.DeclaringType.Name + "." + memberInfo.Name);

				// A member carrying both DataMember and DataMemberReference fails here.
				if (_typeCodes.Contains(memberInfo))
					throw new RepositoryException("multiple declarations not allowed for class member!");

				RegisterMemberCode(memberInfo, classType, memberCode);
			}
		}

		/// <summary>
		/// Handles only properties and methods with exactly one DataMemberAttribute. The attribute
		/// instance is filled in and then stored. DeclaringClass, the value type, MemberName and
		/// TypeKey are completed, and ClassKey and PackageKey default to the declaring class and
		/// package. Setting explicit ClassKey or PackageKey computes the code as if the member
		/// belonged to that class or package.
		/// </summary>
		private static void RegisterDataMember(Type classType, MemberInfo memberInfo, string classKey, string packageKey)
		{
			DataMemberAttribute[] attrs = memberInfo.GetCustomAttributes(typeof(DataMemberAttribute), false) as DataMemberAttribute[];

			if ((memberInfo.MemberType == MemberTypes.Method || memberInfo.MemberType == MemberTypes.Property) && attrs.Length == 1)
			{
				if (attrs[0].DeclaringClass == null)
					attrs[0].DeclaringClass = classType;
				// Methods are typed by their own return type. Properties are typed by their
				// getter, or by their setter when there is no getter.
				if (memberInfo.MemberType != MemberTypes.Property)
					ExtendMemberAttribute(attrs[0], memberInfo as MethodInfo);
				else
				{
					// get property member (get)
					MethodInfo mInfo = GetPropertyMember(memberInfo);
					ExtendMemberAttribute(attrs[0], mInfo);
				}
				attrs[0].MemberName = memberInfo.Name;
				SetTypeKey(attrs[0], memberInfo.Name);
				if (attrs[0].ClassKey == null)
					attrs[0].ClassKey = classKey;
				else
					classKey = attrs[0].ClassKey;
				if (attrs[0].PackageKey == null)
					attrs[0].PackageKey = packageKey;
				else
					packageKey = attrs[0].PackageKey;
				// The code is built from keys rather than the registered class code, so a member
				// with overridden keys gets the same code as the member it imitates.
				TypeCode classCode = CreateClassCode(packageKey, classKey);
                TypeCode memberCode = CreateMemberCode(classCode, attrs[0].TypeKey, attrs[0].ValueDataType);
				RegisterMemberCode(memberInfo, classType, memberCode);
				System.Attribute attrEx = _dataMemberAttributes[memberCode] as System.Attribute;
				// Any second attribute with the same code throws. That covers equal keys with
				// equal value data type, or a hash clash.
				if (attrEx == null)
					_dataMemberAttributes.Add(memberCode, attrs[0]);
				else
					throw new RepositoryException("data attribute defined twice, but with different meaning! TypeCode: " + memberCode);

				// check for validation attr
				DataValidationAttribute[] validationAttrs = (DataValidationAttribute[]) memberInfo.GetCustomAttributes(typeof(DataValidationAttribute), false);
				foreach (DataValidationAttribute validationAttr in validationAttrs)
				{
					ExtentValidationAttribute(attrs[0], validationAttr);
					RegisterValidationHandler(memberCode, validationAttr);
				}
			}
		}

		/// <summary>
		/// A property is registered together with its getter and setter, including non-public ones,
		/// so a lookup through any of them finds the code. Other member kinds get no code.
		/// </summary>
		private static void RegisterMemberCode(MemberInfo memberInfo, Type classType, TypeCode memberCode)
		{
			if (memberInfo.MemberType == MemberTypes.Property)
			{
				RegisterTypeCode(classType, memberInfo, memberCode);
				MethodInfo mInfo = ((PropertyInfo) memberInfo).GetSetMethod(true);
				if (mInfo != null)
					RegisterTypeCode(classType, mInfo, memberCode);
				mInfo = ((PropertyInfo) memberInfo).GetGetMethod(true);
				if (mInfo != null)
					RegisterTypeCode(classType, mInfo, memberCode);
			}
			else if (memberInfo.MemberType == MemberTypes.Method)
				RegisterTypeCode(classType, memberInfo, memberCode);
		}

		/// <summary>
		/// Prefers the getter and falls back to the setter.
		/// </summary>
		private static MethodInfo GetPropertyMember(MemberInfo memberInfo)
		{
			MethodInfo mInfo = ((PropertyInfo) memberInfo).GetGetMethod(true);
			if (mInfo == null)
				mInfo = ((PropertyInfo) memberInfo).GetSetMethod(true);
			return mInfo;
		}

		/// <summary>
		/// GetInterfaces includes inherited interfaces, so a subclass is listed under its base
		/// class's interfaces as well.
		/// </summary>
		private static void RegisterInterfaces(Type classType)
		{
			foreach (Type interfaceType in classType.GetInterfaces())
			{
				ArrayList implementations = _typesByInterfaces[interfaceType] as ArrayList;
				if (implementations == null)
				{
					implementations = new ArrayList();
					_typesByInterfaces[interfaceType] = implementations;
				}
				if (!implementations.Contains(classType))
					implementations.Add(classType);
			}
		}

		/// <summary>
		/// Packages are the registered types whose class attribute is a DataPackageAttribute. The
		/// order follows hashtable enumeration.
		/// </summary>
		public static Type[] GetPackages()
		{
			ArrayList packages = new ArrayList();
			foreach (Type classType in _classTypes.Values)
			{
				if (GetClassAttribute(GetClassCode(classType)) is DataPackageAttribute)
					packages.Add(classType);
			}
			Type[] types = new Type[packages.Count];
			packages.CopyTo(types);
			return types;
		}

		/// <summary>
		/// Orders packages depth-first, so each one follows the packages it depends on. For
		/// example, if A depends on B and B depends on C, the result is [C, B, A].
		/// </summary>
		public static Type[] GetOrderedPackages()
		{
			ArrayList orderedPackages = new ArrayList();
			foreach (Type packageType in GetPackages())
				GatherOrderedPackage(packageType, orderedPackages, new ArrayList());
			return orderedPackages.ToArray(typeof(Type)) as Type[];
		}

		/// <summary>
		/// The stack is cloned for each branch, so it holds only the ancestors of the current
		/// package. A diamond such as A→B, A→C, B→D, C→D is therefore not a cycle, while A→B→A
		/// throws.
		/// </summary>
		private static void GatherOrderedPackage(Type package, ArrayList orderedPackages, ArrayList packageStack)
		{
			if (orderedPackages.Contains(package))
				return;
			packageStack.Add(package);
			DataPackageAttribute dpAttr = GetPackageAttribute(package);
			foreach (Type depType in dpAttr.GetDependingPackages())
			{
				if (packageStack.Contains(depType))
					throw new RepositoryException("circular reference detected for package: " + package.Name + " at package: " + depType.Name);
				if (!orderedPackages.Contains(depType))
					GatherOrderedPackage(depType, orderedPackages, (ArrayList) packageStack.Clone());
			}
			orderedPackages.Add(package);
		}

		/// <summary>
		/// Scans every registered type and returns those whose class attribute names package.
		/// </summary>
		public static Type[] GetPackageClasses(Type package)
		{
			ArrayList classes = new ArrayList();
			foreach (Type classType in _classTypes.Values)
			{
				DataClassAttribute dcAttr = GetClassAttribute(GetClassCode(classType));
				if (dcAttr.Package == package)
					classes.Add(classType);
			}
			Type[] types = new Type[classes.Count];
			classes.CopyTo(types);
			return types;
		}

		/// <summary>
		/// Collects Reference members, in every registered class, whose declared value type is
		/// classType or a subclass of it. With explicitBinding set, the member must also carry the
		/// Dependency flag. Because member lists include inherited codes, an inherited member can
		/// appear once for each class that has it.
		/// </summary>
		public static TypeCode[] GetDependendMembers(Type classType, bool explicitBinding)
		{
			ArrayList values = new ArrayList();
			foreach (TypeCode classCode in _classTypes.Keys)
			{
				TypeCode[] mCodes = GetMemberCodes(GetClassType(classCode));
				if (mCodes == null)
					continue;
				foreach (TypeCode memberCode in mCodes)
				{
					DataMemberAttribute attr = GetMemberAttribute(memberCode);
					if (attr == null || attr.ValueDataType != ValueDataType.Reference)
						continue;
					if (attr.ValueType.IsSubclassOf(classType) || attr.ValueType == classType)
						if (!explicitBinding || (attr.Binding & Binding.Dependency) == Binding.Dependency)
							values.Add(memberCode);
				}
			}
			return values.ToArray(typeof(TypeCode)) as TypeCode[];
		}

		/// <summary>
		/// Runs the same scan as GetDependendMembers but accepts any value data type and returns
		/// the owning class. That class appears once for every matching member.
		/// </summary>
		public static Type[] GetDependendClasses(Type classType, bool explicitBinding)
		{
			ArrayList values = new ArrayList();
			foreach (TypeCode classCode in _classTypes.Keys)
			{
				TypeCode[] mCodes = GetMemberCodes(GetClassType(classCode));
				if (mCodes == null)
					continue;
				foreach (TypeCode memberCode in mCodes)
				{
					DataMemberAttribute attr = GetMemberAttribute(memberCode);
					if (attr == null)
						continue;
					if (attr.ValueType.IsSubclassOf(classType) || attr.ValueType == classType)
						if (!explicitBinding || (attr.Binding & Binding.Dependency) == Binding.Dependency)
							values.Add(GetClassType(classCode));
				}
			}
			return values.ToArray(typeof(Type)) as Type[];
		}

		/// <summary>
		/// Without DeclaredOnly, inherited members are found too. For those, the lookup restarts on
		/// the declaring type, because the MemberInfo stored at registration has that type as its
		/// ReflectedType, and MemberInfos reflected from different types do not compare equal. Only
		/// the first match is used.
		/// </summary>
		public static TypeCode GetMemberCode(Type classType, string memberName)
		{
			MemberInfo[] members = classType.GetMember(memberName,
				MemberTypes.Method | MemberTypes.Property, BindingFlags.Instance |
				BindingFlags.NonPublic | BindingFlags.Public);
			if (members.Length == 0)
				return TypeCode.Null;
			MemberInfo member = members[0];
			if (member.ReflectedType != member.DeclaringType)
				return GetMemberCode(member.DeclaringType, memberName);
			return GetMemberCode(members[0]);
		}

		/// <summary>
		/// Returns the codes of Reference members whose declared value type is refType or one of
		/// its bases, meaning members that can hold a refType instance.
		/// </summary>
		public static ICollection GetReferredCodes(Type refType)
		{
			Hashtable foundKeys = new Hashtable();
			foreach (DictionaryEntry entry in _dataMemberAttributes)
			{
				DataMemberAttribute attr = (DataMemberAttribute) entry.Value;
				if (attr.ValueDataType == ValueDataType.Reference && (refType == attr.ValueType || refType.IsSubclassOf(attr.ValueType)))
					foundKeys[entry.Key] = null;
			}
			return foundKeys.Keys;
		}

		/// <summary>
		/// Tests the class-level attribute of classType's class codes (class and descendants, or
		/// interface implementers). Unlike GetMemberCodes(Type, Binding), a single matching flag is
		/// enough.
		/// </summary>
		public static ICollection GetBindingMemberCodes(Type classType, Binding bindingTypes)
		{
			ArrayList memberCodes = new ArrayList();
			foreach(TypeCode classCode in GetClassCodes(classType))
			{
				DataMemberAttribute memberAttr = GetMemberAttribute(classCode);
				if ((memberAttr.Binding & bindingTypes) != 0)
					memberCodes.Add(classCode);
			}
			return memberCodes;
		}

		/// <summary>
		/// An explicit TypeKey is kept. Without one, renaming a class or member changes its code,
		/// because every code is derived from the key.
		/// </summary>
		private static void SetTypeKey(DataAttribute attr, string typeKey)
		{
			if (attr.TypeKey == null)
				attr.TypeKey = typeKey;
		}

		// the member code is assigned to the member info and all base members
		private static void RegisterTypeCode(Type classType, MemberInfo mInfo, TypeCode typeCode)
		{
			// Each call replaces the entry with a fresh one-element list. CollectDerivedTypeInfo
			// runs after registration to append the descendant codes.
			ArrayList metaData = new ArrayList();
			metaData.Add(typeCode);
			_typeCodes[mInfo] = metaData;

			// The class's own code is kept out of _memberCodes. The type's own registration is the
			// case that passes through here.
			if (typeCode != GetClassCode(classType))
			{
				ArrayList memberCodes = _memberCodes[classType] as ArrayList;
				if (memberCodes == null)
				{
					memberCodes = new ArrayList();
					_memberCodes[classType] = memberCodes;
				}
				if (!memberCodes.Contains(typeCode))
					memberCodes.Add(typeCode);
			}
		}

		/// <summary>
		/// First, each registered type's code is appended to every registered ancestor's list. For
		/// example, with C : B : A all registered, A holds [a, b, c] and B holds [b, c]. The walk
		/// stops at the first unregistered base. The Contains check keeps reruns after later
		/// packages from adding duplicates. Second, effective security is resolved.
		/// </summary>
		private static void CollectDerivedTypeInfo()
		{
			foreach (MemberInfo mInfo in _typeCodes.Keys)
			{
				if (!(mInfo is Type))
					continue;
				TypeCode typeCode = GetMemberCode(mInfo);
				Type type = (Type) mInfo;
				Type baseType = type.BaseType;
				while (_typeCodes.Contains(baseType))
				{
					ArrayList derivedMembers = (ArrayList) _typeCodes[baseType];
					if (!derivedMembers.Contains(typeCode))
						derivedMembers.Add(typeCode);
					baseType = baseType.BaseType;
				}
			}
			// A class left at Secured.Default takes the setting of its nearest registered base
			// below DataObject that sets one. Failing that, it takes its package's setting.
			// Classes with their own setting are skipped.
			foreach(TypeCode classCode in GetRegisteredClassCodes())
			{
				DataClassAttribute classAttr = GetClassAttribute(classCode);
				if (classAttr.SecurityCheck != Secured.Default)
					continue;
				for(Type baseType = GetClassType(classCode).BaseType; baseType != typeof(DataObject) && baseType != null; baseType = baseType.BaseType)
				{
					TypeCode baseTypeCode = GetClassCode(baseType);
					if (baseTypeCode != TypeCode.Null)
					{
						DataClassAttribute baseClassAttr = GetClassAttribute(baseTypeCode);
						if (baseClassAttr != null && baseClassAttr.SecurityCheck != Secured.Default)
						{
							classAttr.EffectiveSecurityCheck = baseClassAttr.SecurityCheck;
							break;
						}
					}
				}
				// A value resolved on an earlier run is kept here.
				if (classAttr.EffectiveSecurityCheck == Secured.Default)
				{
					TypeCode packageCode = GetClassCode(classAttr.Package);
					classAttr.EffectiveSecurityCheck = GetPackageAttribute(packageCode).SecurityCheck;
				}
			}
		}

		/// <summary>
		/// Returns true for the type itself, a base class, or an implemented interface. Otherwise
		/// it recurses up BaseType until null.
		/// </summary>
		private static bool ImplementsInterface(Type type, Type interfaceType)
		{
			if (type == interfaceType || type.IsSubclassOf(interfaceType))
				return true;
			Type[] types = type.GetInterfaces();
			if (Array.IndexOf(types, interfaceType) >= 0)
				return true;
			Type baseType = type.BaseType;
			if (baseType == null)
				return false;
			return ImplementsInterface(baseType, interfaceType);
		}

		/// <summary>
		/// The inferred value data type applies only when the attribute leaves it Null. An
		/// explicitly typed bit member with an enum value type is switched to SerializedSize, which
		/// CollectBitMemberCodes requires for Embed. List members need an explicit ValueType.
		/// </summary>
		private static void ExtendMemberAttribute(DataMemberAttribute memberAttr, MethodInfo mInfo)
		{
			ValueDataType valueDataType = ExtractValueDataType(mInfo, ref memberAttr.valueType, ref memberAttr.listMember);
			if (memberAttr.ValueDataType == ValueDataType.Null)
				memberAttr.ValueDataType = valueDataType;
			else {
				if (memberAttr.IsBitMember && memberAttr.valueType.IsEnum)
					memberAttr.ValueDataType = ValueDataType.SerializedSize;
			}
			if (memberAttr.ListMember && memberAttr.ValueType == null)
				throw new RepositoryException("type override needs to be set for list members: " + mInfo.Name);
		}

		/// <summary>
		/// The ref parameters write straight into the attribute's fields. A return type
		/// implementing IValueList marks a list member whose inner type must be given. Otherwise
		/// valueType defaults to the return type.
		/// </summary>
		private static ValueDataType ExtractValueDataType(MethodInfo mInfo, ref Type valueType, ref bool listMember)
		{
			if (mInfo.ReturnType != null)
			{
				if (ImplementsInterface(mInfo.ReturnType, typeof(IValueList)))
				{
					listMember = true;
					if (valueType == null && ImplementsInterface(mInfo.ReturnType, typeof(IValueList)))
						throw new RepositoryException("DataMember attribute required defining the inner type: " + mInfo.ReflectedType?.ToString() + "::" + mInfo.Name);
				}
				else if (valueType  == null)
					valueType = mInfo.ReturnType;
			}
			return ValueAccessor.GetValueDataType(valueType);
		}

		/// <summary>
		/// Only UniqueAttribute changes the member attribute, by copying Instant into
		/// InstantUniqueDectection.
		/// </summary>
		private static void ExtentValidationAttribute(DataMemberAttribute memberAttr, DataValidationAttribute validationAttr)
		{
			if (validationAttr is UniqueAttribute)
				memberAttr.InstantUniqueDectection = ((UniqueAttribute) validationAttr).Instant;
		}

		/// <summary>
		/// Multiplication binds tighter than XOR, so each step is (33 * hash) ^ c, with overflow
		/// wrapping in the default unchecked context. For example, "A" gives 5381 * 33 = 177573,
		/// and 177573 ^ 65 = 177636.
		/// </summary>
		internal static int GenerateHashCode(string s)
		{
			int hash = 5381;
			foreach (char c in s)
			{
				int val = c;
				hash = 33 * hash ^ val;
			}
			return hash;
			}
		
		/// <summary>
		/// The loop evaluates the sum of chars[i] * 3^i from the last character back. For example,
		/// "AB" gives 66, then 66 * 3 + 65 = 263. A non-package class also XORs the key's hash into
		/// the upper 32 bits. The package key has no other effect, so classes with the same TypeKey
		/// in different packages get the same code, which RegisterDataClass rejects.
		/// </summary>
		public static TypeCode CreateClassCode(string packageTypeKey, string classTypeKey)
		{
			// convert classTypeKey into number
			char[] chars = classTypeKey.ToCharArray();
			ulong classNr = 0;
			for (int i = chars.Length -1; i >= 0; i--)
				classNr = classNr * 3 + chars[i];
			if (classTypeKey != packageTypeKey)
				classNr ^= ((ulong) GenerateHashCode(classTypeKey)) << 32;
			return (TypeCode) classNr;
		}
		/// <summary>
		/// If classType is not registered, TypeCode.Null is used as the class code.
		/// </summary>
		public static TypeCode CreateMemberCode(Type classType, string memberTypeKey, Type valueType)
		{
			// get class type code
			TypeCode classCode = GetClassCode(classType);
			return CreateMemberCode(classCode, memberTypeKey, valueType);
		}

		public static TypeCode CreateMemberCode(string packageTypeKey, string classTypeKey, string memberTypeKey, Type valueType)
		{
			TypeCode classCode = CreateClassCode(packageTypeKey, classTypeKey);
			return CreateMemberCode(classCode, memberTypeKey, valueType);
		}

		/// <summary>
		/// Only the ValueDataType of valueType enters the code, not the type itself. A negative int
		/// hash is sign-extended when cast to ulong, so it also flips the upper 32 bits.
		/// </summary>
		public static TypeCode CreateMemberCode(TypeCode classCode, string memberTypeKey, Type valueType)
		{
			ValueDataType valueDataType = ValueAccessor.GetValueDataType(valueType);
			ulong memberValue = (ulong) classCode ^ ((ulong) GenerateHashCode(memberTypeKey)) ^ (((ulong) valueDataType) << 32);
			return (TypeCode) memberValue;
		}

		/// <summary>
		/// Must keep the same formula as the public overload, so codes computed from a Type and
		/// from a ValueDataType agree.
		/// </summary>
		internal static TypeCode CreateMemberCode(TypeCode classCode, string memberTypeKey, ValueDataType valueDataType)
		{
			ulong memberValue = (ulong) classCode ^ ((ulong) GenerateHashCode(memberTypeKey)) ^ (((ulong) valueDataType) << 32);
			return (TypeCode) memberValue;
		}

		/// <summary>
		/// registers a IConflictResolver object that chimes in when there's a version conflict.
		/// </summary>
		/// <param name="type">the type to be registered</param>
		/// <param name="resolver">the resolver object responisble for a correct repair</param>
		public static void RegisterConflictResolver(Type type, IConflictResolver resolver)
		{
			ArrayList resolvers;
			if (_conflictResolvers.Contains(type))
				resolvers = _conflictResolvers[type] as ArrayList;
			else
			{
				resolvers = new ArrayList();
				_conflictResolvers[type] = resolvers;
			}
			// The same resolver instance is added once. Resolvers run in the order they were
			// registered.
			if (!resolvers.Contains(resolver))
				resolvers.Add(resolver);
		}

		/// <summary>
		/// Walks from ownerType up through its base types. At each level the resolvers are tried in
		/// order, so handlers for more specific types run first. The first one reporting repaired
		/// returns true, and false means none repaired.
		/// </summary>
		internal static bool ResolveConflict(Type ownerType, ObjectBroker broker, IElement conflictingElement)
		{
			bool repaired;
			while (ownerType != null)
			{
				if (_conflictResolvers.Contains(ownerType))
				{
					foreach (IConflictResolver conflictResolver in _conflictResolvers[ownerType] as ArrayList)
					{
						conflictResolver.Resolve(broker, conflictingElement, out repaired);
						if (repaired)
							return true;
					}
				}
				ownerType = ownerType.BaseType;
			}
			return false;
		}
	}
}
