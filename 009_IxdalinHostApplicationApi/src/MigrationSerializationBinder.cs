/*
 * Binds serialized type names to runtime types during formatter serialization. The base binder
 * renames a few moved types, strips assembly versions and strong-name data from known generic
 * names, and resolves the result through Type.GetType. The restricted binder adds an allow-list
 * built from primitives, a few generic definitions and caller-supplied types. It binds only names
 * that resolve to listed types or to system generics whose arguments are all listed. Rejected
 * types either bind to object or throw NotAllowedTypeSerializationException, depending on a
 * constructor flag, and the same checks apply when names are written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using log4net;

namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// Handling all type information during deserialisation.
	/// </summary>
	public class MigrationSerializationBinder : SerializationBinder
	{
		/// <summary>
		/// Each entry renames one old type in an old assembly to a new type and assembly. Both the
		/// assembly and the type must match exactly for an entry to apply, and the first match
		/// wins.
		/// </summary>
		private static readonly MigrationSerializationMapping[] Mappings =
		{
			new MigrationSerializationMapping(
				"Ixdalin.Vms.Shared.CameoSystem.CameoContent.CameoViewState",
				"Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.CameoViewState",
				"Ixdalin.Vms.Shared.CameoSystem.CameoContent",
				"Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent"),

			new MigrationSerializationMapping(
				"Ixdalin.Vms.Core.GartevoEvent",
				"Ixdalin.Vms.Core.GartevoEventDto",
				"Ixdalin.Vms.Core.GartevoTypes",
				"Ixdalin.Vms.Core.GartevoTypes"),

			new MigrationSerializationMapping(
				"System.Collections.Generic.IList",
				"System.Collections.Generic.List",
				"mscorlib",
				"mscorlib"),
		};

		private static readonly ILog Logger = LogManager.GetLogger(typeof(MigrationSerializationBinder));

		/// <summary>
		/// Gets the type name without the runtime version string.
		/// Additionally gets the assembly name corresponding to the type.
		/// </summary>
		protected (string, string) GetTypeName(string assemblyName, string typeName)
		{
			// Keeps only the simple assembly name before the first comma, e.g. "mscorlib,
			// Version=..., Culture=neutral" becomes "mscorlib". A name with no comma makes IndexOf
			// return -1, and Substring then throws ArgumentOutOfRangeException.
			assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(','));

			foreach (MigrationSerializationMapping m in Mappings)
			{
				// Compares whole names, so a generic name that merely contains an old type, such
				// as a list of it, is not renamed.
				if (assemblyName == m.OldAssembly && typeName == m.OldType)
				{
					// Because the names were equal, Replace here simply yields the new names.
					assemblyName = assemblyName.Replace(m.OldAssembly, m.NewAssembly);
					typeName = typeName.Replace(m.OldType, m.NewType);
					break;
				}
			}

            // Generic names carry the backtick arity marker and embed fully qualified argument
            // names with versions and key tokens. The branches below swap known ones for
            // version-free forms. The exact rewritten text matters, because the restricted
            // binder's GetType compares it character for character with names built by
            // CreateNotStrongGenericTypeName.
            if (typeName.IndexOf('`') >= 0)
            {
                // Branch order matters, because several patterns share a prefix and are told apart
                // only by the Contains test on the value type. For example, an InstanceId-keyed
                // Dictionary with a Boolean value takes this branch, and one with an Int32 value
                // takes the next.
                if (typeName.StartsWith(
                    "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version") &&
                    typeName.Contains("[System.Boolean"))
                {
                    typeName = "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities],[System.Boolean, mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version") &&
                    typeName.Contains(",[System.Int32"))
                {
                    typeName = "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities],[System.Int32, mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.ObjectEqualityComparer`1[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version"))
                {
                    typeName = "System.Collections.Generic.ObjectEqualityComparer`1[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities]]";
                }
                else if (typeName.StartsWith(
                     "System.Collections.Generic.KeyValuePair`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version") &&
                     typeName.Contains("[System.Boolean"))
                {
                    typeName = "System.Collections.Generic.KeyValuePair`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities],[System.Boolean, mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.List`1[[System.String, mscorlib, Version"))
                {
                    typeName = "System.Collections.Generic.List`1[[System.String, mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.List`1[[System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version") &&
                    typeName.Contains(",[System.String, mscorlib, Version"))
                {
                    // The inner KeyValuePair argument is itself qualified with mscorlib, as every
                    // argument inside a generic name must be.
                    typeName = "System.Collections.Generic.List`1[[System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib],[System.String, mscorlib]], mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib, Version") &&
                    typeName.Contains(",[System.String, mscorlib, Version"))
                {
                    typeName = "System.Collections.Generic.KeyValuePair`2[[System.Int32, mscorlib],[System.String, mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Tuple`2[[System.UInt32, mscorlib, Version") &&
                    typeName.Contains("[System.Byte[], mscorlib, Version"))
                {
                    typeName = "System.Tuple`2[[System.UInt32, mscorlib],[System.Byte[], mscorlib]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version") &&
                    typeName.Contains(",[Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic.PanoramicCameraViewState"))
                {
                    typeName = "System.Collections.Generic.Dictionary`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities],[Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic.PanoramicCameraViewState, Ixdalin.Vms.Client.Shared.StreamVisualization]]";
                }
                else if (typeName.StartsWith(
                    "System.Collections.Generic.KeyValuePair`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities, Version") &&
                    typeName.Contains(",[Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic.PanoramicCameraViewState"))
                {
                    typeName = "System.Collections.Generic.KeyValuePair`2[[Ixdalin.Utilities.InstanceId, Ixdalin.Utilities],[Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic.PanoramicCameraViewState, Ixdalin.Vms.Client.Shared.StreamVisualization]]";
                }
                else
                {
                    // Unlisted generics keep their version-qualified argument names; they are
                    // passed on unchanged and only logged.
                    Logger.WarnFormat(
                        "Deserialization of unknown generic type in UserPreferences: {0}\nThis may lead to an upgrade issue because of strong name types.",
                        typeName);
                }
            }

			Logger.DebugFormat(@"Binding to type ""{0}"" from assembly ""{1}""", typeName, assemblyName);
			// Item1 is the type name and Item2 the assembly name, the reverse of the parameter
			// order.
			return (typeName, assemblyName);
		}

		/// <summary>
		/// Tries to resolve the fully qualified .NET type name, given the serialized assembly name and type name.
		/// </summary>
		/// <param name="assemblyName">The name of the assembly the type resides in.</param>
		/// <param name="typeName">The fully qualified name of the type that needs finding.</param>
		/// <returns>The resolved type.</returns>
		/// <exception cref="NotAllowedTypeSerializationException">Thrown if the type is not in the whitelist.</exception>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			(string, string) binding = GetTypeName(assemblyName, typeName);
			// Joins the two parts into an assembly-qualified name. Type.GetType returns null
			// rather than throwing when nothing matches, so this binder accepts any type it can
			// resolve and otherwise hands back null.
			return System.Type.GetType(binding.Item1 + @", " + binding.Item2);
		}
	}

	/// <summary>
	/// Defines a mapping to support soft manufacturer switch.
	/// </summary>
	internal class MigrationSerializationMapping
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="oldType">The FQN of the type.</param>
		/// <param name="newType">The FQN to which the oldTypeFqn has to be mapped.</param>
		/// <param name="oldAssembly">The assembly</param>
		/// <param name="newAssembly">The assembly to which the oldAssembly has to be mapped.</param>
		public MigrationSerializationMapping(string oldType, string newType, string oldAssembly, string newAssembly)
		{
			OldType = oldType;
			NewType = newType;
			OldAssembly = oldAssembly;
			NewAssembly = newAssembly;
		}

		/// <summary>
		/// Gets or sets the old type name.
		/// </summary>
		public string OldType { get; set; }

		/// <summary>
		/// Gets or sets the new type name.
		/// </summary>
		public string NewType { get; set; }

		/// <summary>
		/// Gets or sets the old assembly name.
		/// </summary>
		public string OldAssembly { get; set; }

		/// <summary>
		/// Gets or sets the new assembly name.
		/// </summary>
		public string NewAssembly { get; set; }
	}

	/// <summary>
	/// Exception is raised when a type during de-serialization of the persisted 
	/// data is not allowed.
	/// </summary>
	public class NotAllowedTypeSerializationException : SerializationException
	{
		/// <summary>
		/// Creates new instance of this type.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public NotAllowedTypeSerializationException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// The allowed types provider GARTEVO allowed serialization for.
	/// </summary>
	public interface IAllowedTypesForSerializationProvider
	{
		/// <summary>
		/// Gets the FQNs of the allowed types in GARTEVO allowed serialization.
		/// </summary>
		/// <returns>List of allowed types.</returns>
		IEnumerable<Type> GetAllowedTypes();
	}

    /// <summary>
    /// This is a secured binder which hosts a list of whitelisted allowed types. 
    /// During serialization soft migration this list is updated accordingly.
    /// </summary>
    public class RestrictedMigrationSerializationBinder : MigrationSerializationBinder
	{
		/// <summary>
		/// Starts with the built-in list and grows only in the constructor. Generic entries are
		/// open definitions such as Dictionary&lt;,&gt;, which are matched against closed types by
		/// name.
		/// </summary>
		private readonly List<Type> allowedTypes;

		/// <summary>
		/// When false, failed lookups bind to object and rejected types get null names; when true,
		/// both throw NotAllowedTypeSerializationException. The one-argument constructor passes
		/// false.
		/// </summary>
		private readonly bool throwException;

		private static readonly ILog Logger = LogManager.GetLogger(typeof(RestrictedMigrationSerializationBinder));

		/// <summary>
		/// The set is static, so each distinct frame is logged once per process across all binder
		/// instances; it only grows.
		/// </summary>
		private static readonly HashSet<string> AlreadyLoggedStackFrames = new HashSet<string>();

		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="allowedTypes">All types which are expected to be de-serialized include types from binary files.
		/// <remarks>E.g. UserPreferences was still deserialized. 
		/// So there where changes which lead in a different stack trace causing that UserPreferences type was in the stacktrace.</remarks>
		/// </param>
		public RestrictedMigrationSerializationBinder(IEnumerable<Type> allowedTypes)
			: this(allowedTypes, false)
		{
		}

		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="allowedTypes">All types which are expected to be de-serialized.</param>
		/// <param name="throwException"><c>true</c> if the binder should throw an exception when an not allowed type was not resolved.</param>
		public RestrictedMigrationSerializationBinder(IEnumerable<Type> allowedTypes, bool throwException)
		{
			// The open generic definitions here admit closed forms only through
			// IsSystemGenericTypeWithPrimitiveTypesAllowed, which also requires every type
			// argument to be allowed.
			this.allowedTypes = new List<Type>
			{
				typeof(string),
				typeof(char),
				typeof(bool),
				typeof(int),
				typeof(uint),
				typeof(double),
				typeof(long),
				typeof(ulong),
				typeof(sbyte),
				typeof(byte),
				typeof(short),
				typeof(ushort),
				typeof(Guid),
				typeof(Ixdalin.Utilities.InstanceId),
				typeof(KeyValuePair<,>),
				typeof(Tuple<>),
				typeof(Tuple<,>),
				typeof(Tuple<,,>),
				typeof(ValueTuple<>),
				typeof(ValueTuple<,>),
				typeof(ValueTuple<,,>),
				typeof(Dictionary<,>),
				typeof(List<>),
				typeof(KeyValuePair<,>),
			};

			if (allowedTypes != null)
			{
				if (Logger.IsDebugEnabled)
				{
					foreach (var t in allowedTypes)
					{
						Logger.DebugFormat("Allowed type: {0}", t.Name);
					}
				}

				// Except is set-based: it drops types already in the list and repeats within the
				// argument, so each caller type is added once.
				this.allowedTypes.AddRange(allowedTypes.Except(this.allowedTypes));
			}
			this.throwException = throwException;
		}

		/// <remarks>At serializing the data it usually is binded to the wrong type because the serializer
		/// was intialized with "FormatterAssemblyStyle.Simple".
		/// This way we see this debug message frequently.</remarks>
		private static void LogStackFrames()
		{
			// Skips the costly StackTrace capture entirely unless debug logging is enabled.
			if (!Logger.IsDebugEnabled)
			{
				return;
			}

			// Passing true captures file names and line numbers. These exist only when symbol
			// files are present; otherwise they are null and 0.
			var stackTrace = new StackTrace(true);
			StackFrame[] frames = stackTrace.GetFrames();
			if (frames == null)
			{
				return;
			}

			foreach (StackFrame frame in frames)
			{
				// Entries are keyed by file, line and method, so repeated bindings from the same
				// call path add nothing new to the log.
				var logEntry = $"{frame.GetFileName()}({frame.GetFileLineNumber()}) - {frame.GetMethod()}";
				if (!AlreadyLoggedStackFrames.Contains(logEntry))
				{
					Logger.Debug(logEntry);
					AlreadyLoggedStackFrames.Add(logEntry);
				}
			}
		}

		/// <summary>
		/// Tries to resolve the fully qualified .NET type name, given the serialized assembly name and type name.
		/// </summary>
		/// <param name="assemblyName">The name of the assembly the type resides in.</param>
		/// <param name="typeName">The fully qualified name of the type that needs finding.</param>
		/// <returns>The resolved type, if found in the whitelist, otherwise <see cref="Object"/>.</returns>
		/// <exception cref="NotAllowedTypeSerializationException">Thrown if the type is not in the whitelist.</exception>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			LogStackFrames();

			(string, string) binding = GetTypeName(assemblyName, typeName);

			// Resolves the type name only; the assembly is checked on the next line against the
			// simple name from GetTypeName.
			Type resultType = GetType(binding.Item1);

			// For example, type "System.String" from assembly "mscorlib, Version=..." gives
			// ("System.String", "mscorlib"). GetType then finds typeof(string) in the list, and
			// that type's assembly simple name must also equal "mscorlib" for the binding to
			// succeed.
			if (resultType != null && binding.Item2.Equals(resultType.Assembly.GetName().Name))
			{
				Logger.DebugFormat("Binding sucessfully resolved: {0}", resultType.Name);
				return resultType;
			}

			// Type could not be resolved.
			Logger.Error("Type \"" + binding.Item1 + "\", \"" + binding.Item2 + "\" could not be found.");

			if (!this.throwException)
			{
				return typeof(object);
			}

			var message = "Type binding canceled. The type \"" + binding.Item1 + "\", \"" + binding.Item2 + "\" is not supported.";
			Logger.Error(message);
			throw new NotAllowedTypeSerializationException(message);
		}

		/// <summary>
		/// Gets the type name without the runtime version string.
		/// Additionally gets the assembly name corresponding to the type.
		/// </summary>
		/// <param name="serializedType">The <see cref="Type"/> whose name is to be resolved.</param>
		/// <param name="assemblyName">Resolved name of the assembly, containing the <paramref name="serializedType"/>.</param>
		/// <param name="typeName">Resolved full name of the <paramref name="serializedType"/>, without the runtime version string.</param>
		/// <exception cref="NotAllowedTypeSerializationException">Thrown if the <paramref name="serializedType"/> was not found in the allowed types.</exception>
		public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
		{
			LogStackFrames();

			// Writing is checked against the same allow-list, so a graph containing an unlisted
			// type is rejected on save as well as on load.
			if (!IsTypeAllowed(serializedType))
			{
				var message = "Name binding canceled. The type \"" + serializedType.FullName + "\", \"" + serializedType.Assembly.FullName + "\" is not supported.";
				Logger.Error(message);

				if (this.throwException)
				{
					throw new NotAllowedTypeSerializationException(message);
				}

				// With the flag off, both out names are null, which leaves naming to the
				// formatter's default.
				assemblyName = typeName = null;
				return;
			}

			// Writes full names, including version and key token; GetTypeName strips these again
			// when reading.
			assemblyName = serializedType.Assembly.FullName;
			typeName = serializedType.FullName;

			Logger.DebugFormat("Type binding sucessfully resolved: {0}", typeName);
		}

		private bool IsTypeAllowed(Type serializedType)
		{
			// Tries an exact match first; otherwise a closed generic is checked against its open
			// definition.
			return this.allowedTypes.Contains(serializedType) || IsSystemGenericTypeWithPrimitiveTypesAllowed(serializedType);
		}

		/// <summary>
		/// This method is intended to allow binding of system generic types.
		/// </summary>
		/// <param name="type">Type to be checked whether it's allowed or not.</param>
		/// <remarks>For system generic types allowed types will contain the generic type definition (e.g. typeof(System.Tuple&lt;,&gt;)).
		/// <para>System generic types bind as concrete generic types (e.g. typeof(System.Tuple&lt;int, string&gt;))</para>
		/// <para>This method makes sure that the concrete generic type will be allowed, if the corresponding definition is present in allowed types list.</para>
		/// </remarks>
		/// <returns>Indicates whether the specified type is allowed to be resolved.</returns>
		private bool IsSystemGenericTypeWithPrimitiveTypesAllowed(Type type)
		{
			// Compares the closed type's Name and Namespace with the list. This works because a
			// closed generic shares its definition's Name: Dictionary<InstanceId, bool> and
			// Dictionary<,> both have the Name "Dictionary`2". Every type argument is then checked
			// recursively, so Dictionary<InstanceId, List<string>> passes only if List<> and
			// string are also allowed.
			return type.IsGenericType &&
			       // Check whether type or it's surrogate is allowed.
			       this.allowedTypes.Any(x => x.Name.Equals(type.Name) && x.Namespace.Equals(type.Namespace)) &&
			       // Check whether all generic types are allowed (check recursively).
			       type.GenericTypeArguments.All(IsTypeAllowed);
		}

		private Type GetType(string typeName)
		{
			// let's resolving the type simply about the type name to have no different behaviour compared to early versions..
			Type r = Type.GetType(typeName, false);
			// A closed generic found directly is accepted only if it and its arguments pass the
			// allow-list. Any other result falls through to the list search, which needs an exact
			// name match.
			if (r != null && IsSystemGenericTypeWithPrimitiveTypesAllowed(r))
			{
				return r;
			}

			// Compares the version-free names produced by GetTypeName with names rebuilt from
			// generic list entries, or with the plain FullName. SingleOrDefault throws
			// InvalidOperationException if more than one entry matches.
			return this.allowedTypes.SingleOrDefault(x =>
			{
				if (x.IsGenericType)
				{
					// Only closed generics in the list, such as those added by callers, can equal
					// a rewritten name. An open definition yields an empty argument list, e.g.
					// "System.Collections.Generic.List`1[]".
					string allowedType = CreateNotStrongGenericTypeName(x);
					if (allowedType.Equals(typeName))
					{
						return true;
					}
				}

				if (x.FullName.Equals(typeName))
				{
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Builds a name without versions or key tokens. For example, List&lt;string&gt; becomes
		/// "System.Collections.Generic.List`1[[System.String, mscorlib]]" when string lives in
		/// mscorlib, matching the forms written by GetTypeName.
		/// </summary>
		private static string CreateNotStrongGenericTypeName(Type x, bool includeAssembly = false)
		{
			var result = new System.Text.StringBuilder();
			result.Append(x.Namespace + @"." + x.Name);
			if (x.IsGenericType)
			{
				IEnumerable<string> generics = x.GenericTypeArguments.Select(y => "[" + CreateNotStrongGenericTypeName(y, true) + "]");
				result.Append(@"[" + string.Join(@",", generics) + "]");
			}
			if (includeAssembly)
			{
				// Only argument names carry an assembly, matching the inner qualification of
				// generic names; the outer type's assembly is compared separately.
				result.Append(", ").Append(x.Assembly.GetName().Name);
			}
			return result.ToString();
		}
	}
}
