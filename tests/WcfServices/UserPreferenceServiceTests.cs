/*
 * Checks the user preference service together with its relay, the service on a folder of per-user
 * files and the relay wrapped in StartAwareGartevoWebService. UserPreferenceRun writes a file
 * through the relay on port 5414, reads it back from the service on port 5412, then asks the relay
 * for an unknown user and records the fault's message. Every channel factory it opens is kept in a
 * list and aborted in finally, before the relay and then the service are stopped; the test class
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.UserPreferenceService;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;
using Xunit;
using RelayHost = Ixdalin.Vms.Backend.WebServices.UserPreferences.UserPreferenceServiceHost;

namespace Ixdalin.Tests.WcfServices
{
    public class UserPreferenceRun : MarshalByRefObject
    {
        /// <summary>
        /// Collects each factory made by Client, so all of them can be aborted at the end,
        /// including ones whose calls threw.
        /// </summary>
        private readonly List<ChannelFactory> factories = new List<ChannelFactory>();

        /// <summary>
        /// Starts the user preference service (031) on a folder of preference files and its relay (035) as P1's
        /// wiring does, stores a user's file through the relay's endpoint and reads it back from the service's.
        /// A user without a file gets the service's fault through the relay.
        /// </summary>
        public string[] Run(string folder, string userId)
        {
            var service = new UserPreferenceServiceHost(new UserPreferenceFileAccessor(folder), new SessionChannelRegistry());
            var relay = new StartAwareGartevoWebService(new RelayHost());
            // The service is started before its relay, and stopped after it.
            service.StartModule(StartContext.Startup);
            relay.StartModule(StartContext.Startup);
            try
            {
                Client(5414, "WebServices/UserPreferenceService").SetFile(userId, new byte[] { 7, 8, 9 });
                byte[] read = Client(5412, "UserPreferenceService").GetFile(userId);
                string fault;
                try
                {
                    // A fresh GUID has no file, so the fault is expected to arrive as
                    // FaultException<UserPreferenceFault>; "none" records that no fault came.
                    Client(5414, "WebServices/UserPreferenceService").GetFile(Guid.NewGuid().ToString());
                    fault = "none";
                }
                catch (FaultException<UserPreferenceFault> e)
                {
                    fault = e.Detail.Message;
                }

                // Example: bytes 7, 8, 9 become "7,8,9", both as read from the service and as
                // found on disk in the user's .dat file in the folder.
                return new[] { string.Join(",", read), string.Join(",", File.ReadAllBytes(Path.Combine(folder, userId + ".dat"))), fault };
            }
            finally
            {
                factories.ForEach(f => f.Abort());
                relay.StopModule(StartContext.Destruct);
                service.StopModule(StartContext.Destruct);
            }
        }

        private IUserPreferenceService Client(int port, string path)
        {
            var factory = new ChannelFactory<IUserPreferenceService>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://127.0.0.1:" + port + "/" + path));
            factories.Add(factory);
            return factory.CreateChannel();
        }
    }

    public class UserPreferenceServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "up031_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Checked first, since Directory.Delete throws for a folder that does not exist.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheRelayStoresAUsersFileThatTheServiceReadsBackAndPassesTheServicesFaultOn()
        {
            string userId = Guid.NewGuid().ToString();

            string[] result = P1Domain.Create<UserPreferenceRun>().Run(folder, userId);

            Assert.Equal("7,8,9", result[0]);
            Assert.Equal("7,8,9", result[1]);
            Assert.Contains("GetFile failed with FileNotFoundException", result[2]);
        }
    }
}
