using System.Collections.Generic;

namespace Ixdalin.IoC
{
    /// <summary>
    /// One &lt;object&gt; element of a definition file.
    /// </summary>
    internal sealed class ObjectDefinition
    {
        /// <summary>
        /// The name the object is looked up by; null for an object reachable by type only.
        /// </summary>
        public string Id;

        public string TypeName;

        /// <summary>
        /// True (the default): one instance per context, created on first use. False: a new
        /// instance on every lookup.
        /// </summary>
        public bool Singleton = true;

        /// <summary>
        /// lazy-init="false": the singleton is created as soon as its context is pushed (an object that only
        /// subscribes to others and that nothing looks up).
        /// </summary>
        public bool LazyInit = true;

        /// <summary>
        /// Static method or property of the type that returns the object instead of a constructor.
        /// </summary>
        public string FactoryMethod;

        /// <summary>
        /// Fills every constructor parameter with the object wired for its type.
        /// </summary>
        public bool AutowireConstructor;

        public readonly List<ConstructorArgument> ConstructorArguments = new List<ConstructorArgument>();

        /// <summary>&lt;property name="..."&gt;: set on the object once it is made (by name, with the same contents as a constructor-arg).</summary>
        public readonly List<ConstructorArgument> Properties = new List<ConstructorArgument>();

        public string Source;

        /// <summary>
        /// The loaded type and the type of the objects it gives (the factory member's type, if
        /// any); filled on first use.
        /// </summary>
        public System.Type Type;
        public System.Type ProducedType;

        public override string ToString()
        {
            return string.Format("object '{0}' of type '{1}' ({2})", Id ?? "(no id)", TypeName, Source);
        }
    }

    /// <summary>
    /// One &lt;constructor-arg&gt;: either a reference to another object or a literal value.
    /// </summary>
    internal sealed class ConstructorArgument
    {
        public string Name;
        public int? Index;
        public string Ref;
        public string Value;
        /// <summary>&lt;null/&gt;: the argument is null.</summary>
        public bool IsNull;
        /// <summary>&lt;list&gt;&lt;ref object="..."/&gt;...&lt;/list&gt;: the argument is an array of the named objects.</summary>
        public List<string> ListRefs;
    }
}
