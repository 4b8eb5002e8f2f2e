using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.IoC;
using log4net;

namespace Ixdalin.IoCServiceProvider
{
    /// <summary>
    /// The stack of wiring contexts a program pushes while it starts (Bootstrap, Authentication,
    /// PostAuthentication, ComponentWiring, ...). ServiceProvider looks names and types up from
    /// the latest context down, so a later context overrides an earlier one.
    /// </summary>
    public class StackedApplicationContextProvider : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(StackedApplicationContextProvider));

        private readonly object syncRoot = new object();
        private WiringContext top;

        /// <summary>
        /// The provider ServiceProvider resolves through; set by ServiceProviderSetting.Setup.
        /// </summary>
        internal static StackedApplicationContextProvider Current { get; set; }

        /// <summary>
        /// Reads all the given definition files (file URIs as WiringConfigSection.ObjectDefinitions
        /// yields them, or paths) into one new context on top of the stack. Nothing is pushed when
        /// a file is missing or wrong. Objects are created on first lookup, those marked lazy-init="false" at once.
        /// </summary>
        public void PushContext(IEnumerable<string> objectDefinitions)
        {
            List<string> sources = objectDefinitions.ToList();
            var definitions = new List<ObjectDefinition>();
            foreach (string source in sources)
            {
                definitions.AddRange(ObjectDefinitionReader.Read(source));
            }

            WiringContext context;
            lock (syncRoot)
            {
                top = context = new WiringContext(top, definitions, sources, syncRoot);
            }

            Logger.InfoFormat("Pushed wiring context with {0} object definition(s) from: {1}", definitions.Count, string.Join(", ", sources));
            foreach (ObjectDefinition definition in definitions.Where(d => !d.LazyInit && d.Singleton))
            {
                context.Create(definition);
            }
        }

        /// <summary>
        /// Disposes the disposable singletons the contexts created, the latest context first, and
        /// empties the stack.
        /// </summary>
        public void Dispose()
        {
            WiringContext context;
            lock (syncRoot)
            {
                context = top;
                top = null;
            }

            for (; context != null; context = context.Parent)
            {
                context.DisposeObjects();
            }
        }

        internal object GetObject(string name, Type requiredType)
        {
            object result;
            if (!TryGetObject(name, requiredType, out result, true))
            {
                throw new NoSuchObjectDefinitionException(string.Format(
                    "No object named '{0}' (requested as '{1}') is defined in the pushed wiring contexts ({2}).",
                    name, requiredType.FullName, DescribeStack()));
            }

            return result;
        }

        /// <summary>
        /// False when no context defines the name. An object of another type than required is an
        /// error for GetObject and a plain false for TryGetObject.
        /// </summary>
        internal bool TryGetObject(string name, Type requiredType, out object result, bool throwOnWrongType)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            result = null;
            WiringContext owner;
            ObjectDefinition definition;
            if (Top == null || !Top.TryFind(name, out owner, out definition))
            {
                return false;
            }

            object instance = owner.Create(definition);
            if (instance != null && !requiredType.IsInstanceOfType(instance))
            {
                if (throwOnWrongType)
                {
                    throw new ObjectDefinitionException(string.Format("{0} gives a '{1}', which is not the requested '{2}'.", definition, instance.GetType().FullName, requiredType.FullName));
                }

                return false;
            }

            result = instance;
            return true;
        }

        /// <summary>
        /// The object of the latest context that defines one of the type, or null when none does.
        /// </summary>
        internal object GetObject(Type requiredType)
        {
            WiringContext owner;
            ObjectDefinition definition;
            if (Top == null || !Top.TryFindByType(requiredType, out owner, out definition))
            {
                Logger.WarnFormat("No object of type '{0}' is defined in the pushed wiring contexts ({1}).", requiredType.FullName, DescribeStack());
                return null;
            }

            return owner.Create(definition);
        }

        private WiringContext Top
        {
            get
            {
                lock (syncRoot)
                {
                    return top;
                }
            }
        }

        private string DescribeStack()
        {
            var levels = new List<string>();
            for (WiringContext context = Top; context != null; context = context.Parent)
            {
                levels.Add("[" + string.Join(", ", context.Sources) + "]");
            }

            return levels.Count == 0 ? "no context pushed" : "latest first: " + string.Join(" ", levels);
        }
    }
}
