/*
 * Tests how the central server service orders its startup and shutdown, without a real database.
 * The constructor swaps the process-wide repository access for a RepositoryAccessRecorder proxy,
 * creates the server service by reflection and attaches an in-memory log4net appender; Dispose
 * undoes all three and deletes the wiring file. Wire writes an object-container XML that sets up a
 * StartCoordinator with a chosen list of IStartAware components and pushes it as the active
 * context. The tests then compare the components' call order, the recorded repository calls and
 * the logged messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using ObjectRepository.Storage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.CentralServer
{
    /// <summary>
    /// Throws during the init step, so a test can check that later steps and components listed
    /// after it never run.
    /// </summary>
    public class FailingComponent : IStartAware
    {
        public void InitializeModule() => throw new InvalidOperationException("init failed");
        public void StartModule(StartContext context) { }
        public void StopModule(StartContext context) { }
        public void ShutdownModule() { }
    }

    public class RecordingComponent : IStartAware
    {
        /// <summary>
        /// Static because the container creates the instance, not the test; the test constructor
        /// clears it since it outlives each test.
        /// </summary>
        internal static readonly List<string> Calls = new List<string>();
        public void InitializeModule() => Calls.Add("init");
        public void StartModule(StartContext context) => Calls.Add("start");
        public void StopModule(StartContext context) => Calls.Add("stop");
        public void ShutdownModule() => Calls.Add("shutdown");
    }

    /// <summary>
    /// The repository access the server talks to, recording its calls instead of opening a database.
    /// </summary>
    internal class RepositoryAccessRecorder : RealProxy
    {
        public readonly List<string> Calls = new List<string>();

        public RepositoryAccessRecorder() : base(typeof(IObjectRepositoryAccess)) { }

        /// <summary>
        /// Records each interface call by name, then returns a Database over file storage for
        /// Database-returning members, a default value for value types, and null otherwise, so
        /// callers get a usable result without opening a real database.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            Calls.Add(method.Name);
            object result = method.ReturnType == typeof(Database) ? new Database(new global::ObjectRepository.Storage.FileStorage.FileStorage())
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            // No out arguments are returned; the original call context is passed back with the
            // result.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class CentralServerTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps wiring files from separate test instances apart.
        /// </summary>
        private readonly string wiring = Path.Combine(Path.GetTempPath(), "wiring-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Captured before the override in the constructor so Dispose can put the process-wide
        /// implementation back.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly RepositoryAccessRecorder access = new RepositoryAccessRecorder();
        private readonly MemoryAppender log = new MemoryAppender();
        private readonly GartevoServiceBase service;

        public CentralServerTests()
        {
            RecordingComponent.Calls.Clear();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)access.GetTransparentProxy());
            // Loaded by name from the CentralServer assembly and created with nonPublic set, since
            // its constructor need not be public.
            service = (GartevoServiceBase)Activator.CreateInstance(Type.GetType("Ixdalin.Vms.Server.CentralServerSvc, CentralServer", true), true);
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(CentralServerTests).Assembly);
            hierarchy.Root.AddAppender(log);
            // Level All plus Configured makes every message, including the progress lines the
            // tests search for, reach the memory appender.
            hierarchy.Root.Level = log4net.Core.Level.All;
            hierarchy.Configured = true;
        }

        public void Dispose()
        {
            ((Hierarchy)LogManager.GetRepository(typeof(CentralServerTests).Assembly)).Root.RemoveAppender(log);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            File.Delete(wiring);
        }

        private void Wire(string components)
        {
            // A format string whose {0} takes the class name, forming an assembly-qualified name
            // for the component classes in this file.
            string type = typeof(FailingComponent).Namespace + ".{0}, " + typeof(FailingComponent).Assembly.GetName().Name;
            // The StartCoordinator constructor argument is the semicolon-separated list of object
            // ids, which must match the ids "Failing" and "Recording" defined after it.
            File.WriteAllText(wiring, "<objects>" +
                "<object id=\"StartCoordinator\" type=\"" + typeof(StartCoordinator).AssemblyQualifiedName + "\"><constructor-arg value=\"" + components + "\" /></object>" +
                "<object id=\"Failing\" type=\"" + string.Format(type, nameof(FailingComponent)) + "\" />" +
                "<object id=\"Recording\" type=\"" + string.Format(type, nameof(RecordingComponent)) + "\" />" +
                "</objects>");
            // Pushing the file makes it the context that ServiceProvider resolves objects from for
            // the rest of the test.
            ServiceProviderSetting<StackedConfiguredApplicationContextProvider>.AppContextProvider.PushContext(new[] { wiring });
        }

        /// <summary>
        /// Looks the method up on GartevoServiceBase itself, because a non-public method declared
        /// there is not found through the derived service type.
        /// </summary>
        private void Call(string method) => typeof(GartevoServiceBase).Assembly.GetType("Ixdalin.Vms.Core.GartevoServiceBase")
            .GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);

        private List<string> Messages() => log.GetEvents().Select(e => e.RenderedMessage).ToList();

        [Fact]
        public void FailingStartupStepAbortsBeforeCommitAndStartupAndIsLogged()
        {
            Wire("Failing;Recording");

            // Invoking through reflection wraps the thrown exception, so its text is checked on
            // InnerException.
            var e = Assert.Throws<TargetInvocationException>(() => service.GetType()
                .GetMethod("OnPluginsLoaded", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null));

            Assert.Equal("init failed", e.InnerException.Message);
            // Failing comes first in the list, so its init failure stops Recording from being
            // initialized at all.
            Assert.Empty(RecordingComponent.Calls);
            // The absence of Commit shows the failure stopped startup before the repository
            // committed anything.
            Assert.DoesNotContain("Commit", access.Calls);
            Assert.Contains(log.GetEvents(), ev => ev.Level == log4net.Core.Level.Error && ev.RenderedMessage == "InitializeModule of 'Failing' failed");
        }

        [Fact]
        public void ShutdownRunsWhilePlugInsAreLoadedAndTheDatabaseIsDisposedLast()
        {
            Wire("Recording");
            // Runs only the init step, so Recording starts with "init" and startup is never run.
            ServiceProvider.GetObject<IStartCoordinator>().PerformInit();
            string plugIn = typeof(global::ObjectRepository.Packages.MonitorLayout.MonitorLayoutPackage).Assembly.Location;
            ((XmlBatchLoader)typeof(GartevoServiceBase).GetField("loader", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service)).LoadPlugIn(plugIn);

            Call("OnShutdown");

            List<string> messages = Messages();
            int shutdown = messages.IndexOf("ShutdownModule of 'Recording' ...");
            int unload = messages.IndexOf("Unloading plug-in " + plugIn);
            // No "start" appears because startup never ran, yet OnShutdown still calls stop and
            // then shutdown.
            Assert.Equal(new[] { "init", "stop", "shutdown" }, RecordingComponent.Calls);
            // The component's shutdown message must be logged, and must come before the plug-in
            // unload message.
            Assert.True(shutdown >= 0 && unload > shutdown);
            // The database manager getter must be the final repository call, which the test takes
            // to mean the database is disposed after everything else.
            Assert.Equal("get_LocalDatabaseManager", access.Calls.Last());
        }
    }
}
