/*
 * Holds one layer of a stack of object contexts, each linked to the layer pushed before it through
 * Parent. The constructor indexes the definitions by id, and lookups by name or type walk from
 * this layer down the Parent chain. Create builds an object under the lock shared by the whole
 * stack. It picks a factory member or constructor, binds arguments, sets properties, caches
 * singletons and keeps the disposable ones for DisposeObjects. Loaded types and produced types are
 * cached on each definition, so reflection runs once per definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using log4net;

namespace Ixdalin.IoC
{
    /// <summary>
    /// The objects of one pushed set of definition files, on top of the context pushed before it.
    /// A name or type is looked up here first and then in the earlier contexts, so a later context
    /// overrides an earlier one. The constructor arguments of an object are resolved from its own
    /// context downwards, never from contexts pushed after it.
    /// </summary>
    internal sealed class WiringContext
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WiringContext));

        /// <summary>
        /// FlattenHierarchy also finds public and protected static members declared on a base type,
        /// so a factory-method may be inherited.
        /// </summary>
        private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private const BindingFlags InstanceConstructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly object syncRoot;
        /// <summary>
        /// Holds only definitions that have an Id; a definition without one is in the list below
        /// and can be found only by type.
        /// </summary>
        private readonly Dictionary<string, ObjectDefinition> byName = new Dictionary<string, ObjectDefinition>(StringComparer.Ordinal);
        /// <summary>
        /// Keeps the file order and, after redefinitions, one entry per name; type lookups search
        /// this list.
        /// </summary>
        private readonly List<ObjectDefinition> definitions = new List<ObjectDefinition>();
        /// <summary>
        /// Filled only after an object is fully built and its properties are set, so a failed
        /// creation leaves nothing cached.
        /// </summary>
        private readonly Dictionary<ObjectDefinition, object> singletons = new Dictionary<ObjectDefinition, object>();
        private readonly List<IDisposable> ownedObjects = new List<IDisposable>();
        /// <summary>
        /// Holds the definitions of this context whose creation is under way; meeting one of them
        /// again during its own creation means a cycle.
        /// </summary>
        private readonly HashSet<ObjectDefinition> inCreation = new HashSet<ObjectDefinition>();

        /// <param name="syncRoot">One lock for the whole stack, taken for every creation.</param>
        public WiringContext(WiringContext parent, IEnumerable<ObjectDefinition> objectDefinitions, IList<string> sources, object syncRoot)
        {
            Parent = parent;
            Sources = sources;
            this.syncRoot = syncRoot;

            foreach (ObjectDefinition definition in objectDefinitions)
            {
                // Within one context a later file redefines an earlier object of the same name.
                ObjectDefinition earlier;
                // Removing the earlier definition keeps type lookup from seeing both. For example,
                // if two files each define "log", the list keeps only the later one and byName
                // points to it.
                if (definition.Id != null && byName.TryGetValue(definition.Id, out earlier))
                {
                    definitions.Remove(earlier);
                }

                if (definition.Id != null)
                {
                    byName[definition.Id] = definition;
                }

                definitions.Add(definition);
            }
        }

        public WiringContext Parent { get; }

        public IList<string> Sources { get; }

        /// <summary>
        /// Finds the definition of a name here or in an earlier context, without creating it.
        /// </summary>
        public bool TryFind(string name, out WiringContext owner, out ObjectDefinition definition)
        {
            // The first context with the name wins, so a definition in a later context hides one
            // with the same name in an earlier context.
            for (WiringContext context = this; context != null; context = context.Parent)
            {
                if (context.byName.TryGetValue(name, out definition))
                {
                    owner = context;
                    return true;
                }
            }

            owner = null;
            definition = null;
            return false;
        }

        /// <summary>
        /// Finds the one definition whose objects are of the given type in the latest context that
        /// has any. Two of them in that context are an error: the caller has to use a name.
        /// </summary>
        public bool TryFindByType(Type type, out WiringContext owner, out ObjectDefinition definition)
        {
            for (WiringContext context = this; context != null; context = context.Parent)
            {
                // ProducedType loads the type of each definition it checks, so a definition whose
                // type cannot be loaded makes this lookup throw.
                List<ObjectDefinition> matches = context.definitions.Where(d => type.IsAssignableFrom(ProducedType(d))).ToList();
                // The check runs per context: two matches in a later context throw even if an
                // earlier context holds exactly one.
                if (matches.Count > 1)
                {
                    throw new ObjectDefinitionException(string.Format(
                        "{0} objects of type '{1}' are defined in one context ({2}); look the object up by name.",
                        matches.Count, type.FullName, string.Join(", ", matches.Select(m => m.ToString()))));
                }

                if (matches.Count == 1)
                {
                    owner = context;
                    definition = matches[0];
                    return true;
                }
            }

            owner = null;
            definition = null;
            return false;
        }

        /// <summary>
        /// Gives the object of a definition of this context: the one instance of a singleton,
        /// created on first use, or a new instance each time.
        /// </summary>
        public object Create(ObjectDefinition definition)
        {
            // The lock is reentrant for the same thread, so creating references in this or other
            // contexts inside this block does not deadlock.
            lock (syncRoot)
            {
                object instance;
                // The cache is checked before the cycle check, so a finished singleton can be
                // referenced any number of times.
                if (definition.Singleton && singletons.TryGetValue(definition, out instance))
                {
                    return instance;
                }

                // For example, if A has a ref to B and B has a ref to A, creating A creates B,
                // which asks for A while A is still in the set, and this throws.
                if (!inCreation.Add(definition))
                {
                    throw new ObjectDefinitionException(string.Format("Circular reference: {0} needs itself to be created.", definition));
                }

                try
                {
                    instance = Instantiate(definition);
                    SetProperties(definition, instance);
                }
                finally
                {
                    // Removing the entry in finally means a failed creation does not leave the
                    // definition marked, so a later attempt is not reported as circular.
                    inCreation.Remove(definition);
                }

                if (definition.Singleton)
                {
                    singletons[definition] = instance;
                    // Only what the container constructed itself is its to dispose; a factory
                    // member hands out an object owned elsewhere.
                    if (definition.FactoryMethod == null && instance is IDisposable disposable)
                    {
                        ownedObjects.Add(disposable);
                    }
                }

                Logger.DebugFormat("Created {0}", definition);
                return instance;
            }
        }

        /// <summary>
        /// Disposes the singletons this context constructed, the latest first.
        /// </summary>
        public void DisposeObjects()
        {
            lock (syncRoot)
            {
                // The reverse order disposes an object before the objects created earlier, which
                // it may still use.
                for (int i = ownedObjects.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        ownedObjects[i].Dispose();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Disposing a wired object failed", e);
                    }
                }

                // Clearing both lists means a second call disposes nothing again, and the next
                // Create of a singleton makes a new instance.
                ownedObjects.Clear();
                singletons.Clear();
            }
        }

        private object Instantiate(ObjectDefinition definition)
        {
            Type type = LoadType(definition);

            if (definition.FactoryMethod != null)
            {
                // A static property is tried only when no arguments are given; otherwise, or when
                // there is no such property, static methods of that name are tried.
                if (definition.ConstructorArguments.Count == 0)
                {
                    PropertyInfo property = type.GetProperty(definition.FactoryMethod, StaticMembers);
                    if (property != null)
                    {
                        return Invoke(definition, () => property.GetValue(null, null));
                    }
                }

                IEnumerable<MethodBase> methods = type.GetMethods(StaticMembers).Where(m => m.Name == definition.FactoryMethod);
                return InvokeWithArguments(definition, methods, (method, args) => method.Invoke(null, args));
            }

            // IsAbstract is also true for interfaces, which have no constructor to call.
            if (type.IsAbstract)
            {
                throw new ObjectDefinitionException(string.Format("{0}: an abstract type or interface needs a factory-method.", definition));
            }

            ConstructorInfo[] constructors = type.GetConstructors(InstanceConstructors);
            // Autowiring is used only when the definition gives no constructor arguments; explicit
            // arguments always go through the normal binding.
            if (definition.AutowireConstructor && definition.ConstructorArguments.Count == 0)
            {
                return Autowire(definition, constructors);
            }

            return InvokeWithArguments(definition, constructors, (constructor, args) => ((ConstructorInfo)constructor).Invoke(args));
        }

        /// <summary>
        /// Takes the constructor with the most parameters for each of which a type lookup from
        /// this context finds an object.
        /// </summary>
        private object Autowire(ObjectDefinition definition, IEnumerable<ConstructorInfo> constructors)
        {
            // For example, with constructors (A, B) and (A), if no B is wired, (A) is used; a
            // parameterless constructor is always complete, so it is the last fallback when one
            // exists.
            foreach (ConstructorInfo constructor in constructors.OrderByDescending(c => c.GetParameters().Length))
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                var owners = new WiringContext[parameters.Length];
                var found = new ObjectDefinition[parameters.Length];
                bool complete = true;
                // The loop stops at the first parameter type that cannot be found.
                for (int i = 0; i < parameters.Length && complete; i++)
                {
                    complete = TryFindByType(parameters[i].ParameterType, out owners[i], out found[i]);
                }

                if (complete)
                {
                    // Each argument is created by the context that owns its definition, so
                    // singletons are shared with every other user of that context.
                    object[] args = parameters.Select((p, i) => owners[i].Create(found[i])).ToArray();
                    return Invoke(definition, () => constructor.Invoke(args));
                }
            }

            throw new ObjectDefinitionException(string.Format("{0}: no constructor has only parameters whose types are wired.", definition));
        }

        /// <summary>
        /// References are resolved first; then the first candidate whose parameters take the
        /// arguments (by index, by name, else in order) is invoked.
        /// </summary>
        private object InvokeWithArguments(ObjectDefinition definition, IEnumerable<MethodBase> candidates, Func<MethodBase, object[], object> invoke)
        {
            List<ConstructorArgument> arguments = definition.ConstructorArguments;
            var referenced = new object[arguments.Count];
            // References are created once, before any candidate is tried, so testing several
            // overloads does not create them several times; value and null arguments leave their
            // slot null here.
            for (int i = 0; i < arguments.Count; i++)
            {
                if (arguments[i].ListRefs != null)
                {
                    referenced[i] = arguments[i].ListRefs.Select(name => CreateReferenced(name, definition)).ToArray();
                }
                else if (arguments[i].Ref != null)
                {
                    referenced[i] = CreateReferenced(arguments[i].Ref, definition);
                }
            }

            foreach (MethodBase candidate in candidates)
            {
                object[] args;
                if (TryBind(candidate.GetParameters(), arguments, referenced, out args))
                {
                    // The first candidate that binds is used, in the order reflection returns
                    // them; later candidates that would also fit are never tried.
                    return Invoke(definition, () => invoke(candidate, args));
                }
            }

            throw new ObjectDefinitionException(string.Format("{0}: no {1} takes the {2} given argument(s).",
                definition, definition.FactoryMethod != null ? "static member '" + definition.FactoryMethod + "'" : "constructor", arguments.Count));
        }

        /// <summary>
        /// Sets the properties of a definition on the made object (public or not): a reference, a
        /// value, null or a list of references as an array of the property's element type.
        /// </summary>
        private void SetProperties(ObjectDefinition definition, object instance)
        {
            foreach (ConstructorArgument argument in definition.Properties)
            {
                // The runtime type of the instance is searched, so properties of the subtype a
                // factory returns are found too.
                PropertyInfo property = instance.GetType().GetProperty(argument.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property == null || !property.CanWrite)
                {
                    throw new ObjectDefinitionException(string.Format("{0}: no settable property '{1}'.", definition, argument.Name));
                }

                object value = null;
                if (argument.ListRefs != null)
                {
                    Type element = ListElementType(property.PropertyType);
                    object[] items = argument.ListRefs.Select(name => CreateReferenced(name, definition)).ToArray();
                    // Null items are allowed in the list; every other item must be an instance of
                    // the element type.
                    if (element == null || items.Any(item => item != null && !element.IsInstanceOfType(item)))
                    {
                        throw new ObjectDefinitionException(string.Format("{0}: the list does not fit property '{1}'.", definition, argument.Name));
                    }

                    // A typed array is built so it can be assigned to an array property or to a
                    // generic IEnumerable, ICollection or IList of the element type.
                    Array list = Array.CreateInstance(element, items.Length);
                    Array.Copy(items, list, items.Length);
                    value = list;
                }
                else if (argument.Ref != null)
                {
                    value = CreateReferenced(argument.Ref, definition);
                }
                else if (!argument.IsNull && !TryConvert(argument.Value, property.PropertyType, out value))
                {
                    throw new ObjectDefinitionException(string.Format("{0}: '{1}' does not fit property '{2}'.", definition, argument.Value, argument.Name));
                }

                // The setter runs through Invoke so that an exception thrown by the setter reaches
                // the caller as an ObjectDefinitionException with the real cause.
                Invoke(definition, () => { property.SetValue(instance, value, null); return null; });
            }
        }

        private object CreateReferenced(string name, ObjectDefinition definition)
        {
            WiringContext owner;
            ObjectDefinition target;
            // This is the context that owns the definition being built, so a reference never sees
            // contexts pushed after it.
            if (!TryFind(name, out owner, out target))
            {
                throw new NoSuchObjectDefinitionException(string.Format("No object named '{0}' is defined for {1} (it is looked up in that context and the ones pushed before it).", name, definition));
            }

            return owner.Create(target);
        }

        /// <summary>The element type of a parameter a list binds to (an array or a generic IEnumerable, ICollection or
        /// IList), else null.</summary>
        private static Type ListElementType(Type parameterType)
        {
            if (parameterType.IsArray)
            {
                return parameterType.GetElementType();
            }

            // For example, IList<Foo> gives Foo because Foo[] can be assigned to it, while
            // List<Foo> gives null because an array cannot.
            if (parameterType.IsGenericType && parameterType.GetGenericArguments().Length == 1)
            {
                Type element = parameterType.GetGenericArguments()[0];
                return parameterType.IsAssignableFrom(element.MakeArrayType()) ? element : null;
            }

            return null;
        }

        private static bool TryBind(ParameterInfo[] parameters, List<ConstructorArgument> arguments, object[] referenced, out object[] args)
        {
            args = null;
            // The counts must match exactly, so optional parameters are not filled in.
            if (parameters.Length != arguments.Count)
            {
                return false;
            }

            var position = new int[arguments.Count];
            var taken = new bool[parameters.Length];
            for (int i = 0; i < arguments.Count; i++)
            {
                // An index takes precedence over a name, and a name matches the parameter name
                // exactly; with neither the position stays -1 until the second pass.
                position[i] = arguments[i].Index ?? (arguments[i].Name != null ? Array.FindIndex(parameters, p => p.Name == arguments[i].Name) : -1);
                if (arguments[i].Index != null || arguments[i].Name != null)
                {
                    // An out-of-range position, an unknown name or two arguments aimed at the same
                    // parameter rule this candidate out.
                    if (position[i] < 0 || position[i] >= parameters.Length || taken[position[i]])
                    {
                        return false;
                    }

                    taken[position[i]] = true;
                }
            }

            // Unplaced arguments fill the free parameters from left to right. For example, with
            // parameters (a, b, c) and arguments [name="b", X, Y], b takes 1, X takes 0 and Y
            // takes 2.
            int next = 0;
            for (int i = 0; i < arguments.Count; i++)
            {
                if (arguments[i].Index == null && arguments[i].Name == null)
                {
                    // Every argument takes one distinct slot and the counts are equal, so a free
                    // slot always exists and next stays in range.
                    while (taken[next])
                    {
                        next++;
                    }

                    position[i] = next;
                    taken[next] = true;
                }
            }

            var bound = new object[parameters.Length];
            for (int i = 0; i < arguments.Count; i++)
            {
                Type parameterType = parameters[position[i]].ParameterType;
                if (arguments[i].IsNull)
                {
                    // Null can go only to a reference or nullable-free reference type; a
                    // value-type parameter rules out the candidate, and the slot stays null
                    // otherwise.
                    if (parameterType.IsValueType)
                    {
                        return false;
                    }
                }
                else if (arguments[i].ListRefs != null)
                {
                    Type element = ListElementType(parameterType);
                    var items = (object[])referenced[i];
                    if (element == null || items.Any(item => item != null && !element.IsInstanceOfType(item)))
                    {
                        return false;
                    }

                    Array list = Array.CreateInstance(element, items.Length);
                    Array.Copy(items, list, items.Length);
                    bound[position[i]] = list;
                }
                else if (arguments[i].Ref != null)
                {
                    // A null reference result is passed as it is; a non-null one must be an
                    // instance of the parameter type.
                    if (referenced[i] != null && !parameterType.IsInstanceOfType(referenced[i]))
                    {
                        return false;
                    }

                    bound[position[i]] = referenced[i];
                }
                else if (!TryConvert(arguments[i].Value, parameterType, out bound[position[i]]))
                {
                    return false;
                }
            }

            args = bound;
            return true;
        }

        private static bool TryConvert(string value, Type type, out object result)
        {
            result = null;
            // Text goes unchanged to a string or object parameter, without a converter.
            if (type == typeof(string) || type == typeof(object))
            {
                result = value;
                return true;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (!converter.CanConvertFrom(typeof(string)))
            {
                return false;
            }

            try
            {
                // The invariant culture makes "1.5" parse the same way on every machine.
                result = converter.ConvertFromInvariantString(value);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is NotSupportedException || e is ArgumentException || e.InnerException is FormatException)
            {
                return false;
            }
        }

        private static object Invoke(ObjectDefinition definition, Func<object> create)
        {
            try
            {
                return create();
            }
            catch (TargetInvocationException e)
            {
                // The inner exception is reported, because the wrapper from reflection only says
                // that the invoked member threw.
                Exception cause = e.InnerException ?? e;
                throw new ObjectDefinitionException(string.Format("Creating {0} failed: {1}", definition, cause.Message), cause);
            }
        }

        private static Type ProducedType(ObjectDefinition definition)
        {
            if (definition.ProducedType != null)
            {
                return definition.ProducedType;
            }

            Type type = LoadType(definition);
            Type produced = type;
            if (definition.FactoryMethod != null)
            {
                // The same order as in Instantiate: a static property when there are no arguments,
                // else the first static method with the same number of parameters.
                PropertyInfo property = definition.ConstructorArguments.Count == 0 ? type.GetProperty(definition.FactoryMethod, StaticMembers) : null;
                MethodInfo method = property == null
                    ? type.GetMethods(StaticMembers).FirstOrDefault(m => m.Name == definition.FactoryMethod && m.GetParameters().Length == definition.ConstructorArguments.Count)
                    : null;
                if (property == null && method == null)
                {
                    throw new ObjectDefinitionException(string.Format("{0}: the type has no static member '{1}' taking {2} argument(s).", definition, definition.FactoryMethod, definition.ConstructorArguments.Count));
                }

                // The declared type counts, not the runtime one: a factory declared to return
                // object matches only lookups for object.
                produced = property != null ? property.PropertyType : method.ReturnType;
            }

            // Cached on the definition, so later type lookups skip reflection.
            definition.ProducedType = produced;
            return produced;
        }

        /// <summary>
        /// Loads "Namespace.Class, Assembly" the usual way, else looks for the type in the
        /// assemblies already loaded (plug-ins loaded from a file).
        /// </summary>
        private static Type LoadType(ObjectDefinition definition)
        {
            if (definition.Type != null)
            {
                return definition.Type;
            }

            // Type.GetType with false returns null for an unknown name instead of throwing.
            Type type = Type.GetType(definition.TypeName, false);
            if (type == null)
            {
                // The assembly part is dropped and the first loaded assembly that has the type
                // wins.
                string fullName = TypePart(definition.TypeName);
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(fullName, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            if (type == null)
            {
                throw new ObjectDefinitionException(string.Format("{0}: the type cannot be loaded.", definition));
            }

            // Cached on the definition, so the type is resolved only once.
            definition.Type = type;
            return type;
        }

        /// <summary>
        /// The type name without the assembly: up to the first comma outside generic brackets.
        /// </summary>
        private static string TypePart(string typeName)
        {
            // The depth counter skips commas inside generic brackets. For example, "List`1[[Foo,
            // A]], B" gives "List`1[[Foo, A]]".
            int depth = 0;
            for (int i = 0; i < typeName.Length; i++)
            {
                switch (typeName[i])
                {
                    case '[':
                        depth++;
                        break;
                    case ']':
                        depth--;
                        break;
                    case ',':
                        if (depth == 0)
                        {
                            return typeName.Substring(0, i).Trim();
                        }

                        break;
                }
            }

            return typeName.Trim();
        }
    }
}
