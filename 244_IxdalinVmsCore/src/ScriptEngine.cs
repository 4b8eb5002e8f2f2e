namespace Ixdalin.Vms.Core
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using log4net;
    using Microsoft.CSharp;

    /// <summary>
    /// A script of the configuration: what it is for, its source code, its language and the assemblies it references.
    /// </summary>
    public class Script
    {
        public Script(ScriptType scriptType, string code, ScriptLanguage language, IEnumerable<string> referencedAssemblies)
        {
            ScriptType = scriptType;
            Code = code;
            Language = language;
            ReferencedAssemblies = referencedAssemblies ?? new string[0];
        }

        public ScriptType ScriptType { get; }

        public string Code { get; }

        public ScriptLanguage Language { get; }

        public IEnumerable<string> ReferencedAssemblies { get; }
    }

    /// <summary>
    /// Compiles scripts (C#, through CodeDom) and keeps one object of each class they declare, made with the API the
    /// script is loaded with (a constructor taking it, else one without arguments); a script method "Class.Method"
    /// then runs on that object on a thread of the pool.
    /// </summary>
    public class ScriptEngine
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScriptEngine));

        private readonly List<object> scriptObjects = new List<object>();

        /// <summary>
        /// False when the script does not compile (each error is logged); a referenced assembly is looked for beside
        /// the program first.
        /// </summary>
        public bool LoadScript(Script script, object api)
        {
            var parameters = new CompilerParameters { GenerateInMemory = true };
            foreach (string reference in script.ReferencedAssemblies)
            {
                string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, reference);
                parameters.ReferencedAssemblies.Add(File.Exists(local) ? local : reference);
            }

            CompilerResults results;
            using (var provider = new CSharpCodeProvider())
            {
                results = provider.CompileAssemblyFromSource(parameters, script.Code);
            }

            if (results.Errors.HasErrors)
            {
                foreach (CompilerError error in results.Errors)
                {
                    Logger.ErrorFormat("Script error {0}", error);
                }

                return false;
            }

            foreach (Type type in results.CompiledAssembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsNested))
            {
                ConstructorInfo withApi = api == null ? null : type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(api));
                ConstructorInfo withoutArguments = type.GetConstructor(Type.EmptyTypes);
                object scriptObject = withApi != null ? withApi.Invoke(new[] { api }) : withoutArguments?.Invoke(null);
                if (scriptObject != null)
                {
                    lock (scriptObjects)
                    {
                        scriptObjects.Add(scriptObject);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Starts the method "Class.Method" (the class by its name or full name) with the given arguments; false when no
        /// loaded script has it. An error in the method is logged.
        /// </summary>
        public bool BeginInvokeScriptMethod(string methodName, object[] args)
        {
            int dot = methodName.LastIndexOf('.');
            if (dot < 0)
            {
                return false;
            }

            string className = methodName.Substring(0, dot);
            string name = methodName.Substring(dot + 1);
            int count = args == null ? 0 : args.Length;
            object target;
            lock (scriptObjects)
            {
                target = scriptObjects.FirstOrDefault(o => o.GetType().Name == className || o.GetType().FullName == className);
            }

            MethodInfo method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            if (method == null)
            {
                return false;
            }

            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    method.Invoke(target, args);
                }
                catch (Exception ex)
                {
                    Logger.Error("Script method " + methodName + " failed", ex is TargetInvocationException ? ex.InnerException : ex);
                }
            });
            return true;
        }

        /// <summary>
        /// Drops the loaded scripts (disposing the objects that are disposable).
        /// </summary>
        public void Clear()
        {
            lock (scriptObjects)
            {
                foreach (var disposable in scriptObjects.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }

                scriptObjects.Clear();
            }
        }
    }
}
