/*
 * Drives a service base class through a full run and checks the order of its hooks.
 * RecordingService logs each hook, and the test controls and observes it through AppDomain data
 * slots: RunService keeps it running, ServiceState reports Running and then Stopped, and a
 * procedure placed in CustomCommand is run and then cleared. The plug-in list is an empty PlugIns
 * document, so the load and unload steps have no plug-ins to process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.Collections.Functionals.Lambda;
using Ixdalin.Vms.Core;
using Xunit;

namespace Ixdalin.Tests.ServerFoundation
{
    public class ServiceBaseTests : IDisposable
    {
        private class RecordingService : GartevoServiceBase
        {
            public readonly List<string> Calls = new List<string>();

            public RecordingService(string plugInList) : base("TestService")
            {
                // Sets the base class's plug-in list file to this test's temp file.
                pluginFilename = plugInList;
            }

            protected override void OnBeforeLoadPlugins() => Calls.Add("before load");
            protected override void OnPluginsLoaded() => Calls.Add("loaded");
            protected override void OnBeforeUnloadPlugins() => Calls.Add("before unload");
            protected override void OnPluginsUnloaded() => Calls.Add("unloaded");
        }

        private readonly string list = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose() => File.Delete(list);

        /// <summary>
        /// Polls up to 200 times at 50 ms intervals, about ten seconds, then asserts once more, so
        /// a timeout fails the test instead of passing silently.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ServiceLoadsItsPlugInListRunsCommandsAndShutsDownInOrder()
        {
            File.WriteAllText(list, "<?xml version=\"1.0\" encoding=\"utf-8\"?><PlugIns />");
            AppDomain domain = AppDomain.CurrentDomain;
            // The slots are set before Start: simulation off, RunService on, and ServiceState
            // cleared so that a value left by an earlier run cannot satisfy the wait for Running.
            domain.SetData("SimulationMode", false);
            domain.SetData("RunService", true);
            domain.SetData("ServiceState", null);
            var service = new RecordingService(list);

            service.Start();
            WaitFor(() => (string)domain.GetData("ServiceState") == "Running");
            domain.SetData("CustomCommand", (Procedure)(() => service.Calls.Add("command")));
            // The slot being cleared shows the service took the command; the final assertion shows
            // it ran between the load and unload hooks.
            WaitFor(() => domain.GetData("CustomCommand") == null);
            // Clearing RunService makes the service stop, unload its plug-ins and report Stopped.
            domain.SetData("RunService", false);
            WaitFor(() => (string)domain.GetData("ServiceState") == "Stopped");

            Assert.Equal(new[] { "before load", "loaded", "command", "before unload", "unloaded" }, service.Calls);
        }
    }
}
