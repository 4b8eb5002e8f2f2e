/*
 * Checks which help topic the ShowHelp command requests in a given UI state by capturing what the
 * help service logs. RequestedTopics attaches an in-memory log4net appender, opens a throwaway
 * file repository behind an object broker and routes object repository access through that broker.
 * It pushes the ComponentWiring context, starts the UI state machine in the state given and
 * executes ShowHelp. The finally block undoes the global changes, and then the messages of the
 * help service's logger are returned for the facts to compare.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.OperatorClientPlugins
{
    /// <summary>
    /// The help command (065) as the operator client's ComponentWiring registers it in the application's commands: it asks
    /// the help system (146) for the topic of the current view, read from the client's configuration (object broker).
    /// </summary>
    public class HelpCommandTests
    {
        private static string[] RequestedTopics(UIState state)
        {
            var log = new MemoryAppender();
            // The repository is the one for the help service's assembly, so the appender receives
            // that service's log calls.
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(Vms.Core.HelpSystem.Service).Assembly);
            hierarchy.Root.AddAppender(log);
            // A log4net hierarchy that is not marked as configured is disabled and drops events,
            // so this lets them reach the appender without a configuration file.
            hierarchy.Configured = true;
            string dir = Path.Combine(Path.GetTempPath(), "help065_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The current access is kept so the finally block can put it back and later tests do
            // not go through a disposed broker.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            try
            {
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(Path.Combine(dir, "elements.gartevo"));
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                        ComponentWiring.Push();
                        UIStatemachine.Instance.Start(state);
                        GuiHost.CommandMgr.Execute("ShowHelp");
                    }
                }
            }
            finally
            {
                UIStatemachine.Instance.Stop();
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                hierarchy.Root.RemoveAppender(log);
                Directory.Delete(dir, true);
            }
            // The events are read after the appender is removed, since it still holds what it
            // captured; only the help service's own logger is kept, filtering out anything else
            // logged in that repository.
            return log.GetEvents().Where(e => e.LoggerName == typeof(Vms.Core.HelpSystem.Service).FullName).Select(e => e.RenderedMessage).ToArray();
        }

        [Fact]
        public void TheHelpCommandAsksForTheGeneralHelpTopic()
        {
            Assert.Equal(new[] { "Requesting help topic for GUID e6f056d7-6ee6-494e-aaaa-b945f49f3a91" }, RequestedTopics(UIState.Live));
        }

        [Fact]
        public void WhileViewingOnlineTheHelpCommandAsksForTheOnlineViewingTopic()
        {
            Assert.Equal(new[] { "Requesting help topic for GUID e8c64564-0418-4241-9d99-6cac588f905f" }, RequestedTopics(UIState.OnlineViewing));
        }
    }
}
