/*
 * Console client that connects to a remote event broker and reconnects when the connection drops.
 * Main reads the settings, works out the retry count, creates the shared API and dispatcher, and
 * starts connecting. The connection-lost handler swaps in a fresh API and connects again. State
 * lives in static fields that ConnectToEventBroker reads, so those fields must be set before it
 * runs.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace Ixdalin.Vms.ClientSdkEventBroker.TestApplication
{
    public class Program
    {
        private const int ServerStateStatusCheckIntervalInMs = 2000;
        private const int DefaultWaitTimeForTheServerRestartInMinutes = 10;

        private static int iterationsBeforeTimeOut;
        private static RemoteEventBrokerApi eventBrokerApi;
        private static EventDispatcher eventDispatcher;

        private static void Main()
        {
            try
            {
                Console.WriteLine(@"Client started.");

                int waitTimeForTheServerRestartInMinutes;
                // A missing or non-numeric setting falls back to 10 minutes.
                waitTimeForTheServerRestartInMinutes = int.TryParse(ConfigurationManager.AppSettings["WaitTimeForTheServerRestartInMinutes"],
                   out waitTimeForTheServerRestartInMinutes)
                       ? waitTimeForTheServerRestartInMinutes
                       : DefaultWaitTimeForTheServerRestartInMinutes;

                // Define number of register attempts with time out.
                var maxTimeoutForReconnectionInMilliseconds =  waitTimeForTheServerRestartInMinutes * 60 * 1000;
                // This is integer division: the default 10 minutes gives 600000 / 2000 = 300
                // attempts, spaced 2000 ms apart.
                iterationsBeforeTimeOut = maxTimeoutForReconnectionInMilliseconds / ServerStateStatusCheckIntervalInMs;

                var remoteHostUrl = ConfigurationManager.AppSettings["remoteHostUrl"];
                eventBrokerApi = new RemoteEventBrokerApi(remoteHostUrl);
                eventDispatcher = new EventDispatcher();

                // Register for Event Broker Connection loss.
                eventBrokerApi.ConnectionLostEvent += EventBrokerConnectionLost;
                // This call is not awaited. If the first attempt fails, Main reaches the exit
                // prompt while the retries continue in the background.
                ConnectToEventBroker();
                Console.WriteLine(@"Press any key to exit the Client");
                Console.ReadLine();
            }
            catch (Exception exception)
            {
                Console.Write(@"Unexpected Client error: " + exception.Message);
                Console.ReadLine();
            }
        }

        /// <summary>
        /// The subscription moves from the old API to the new one, but only after the reconnect
        /// finishes, whether it succeeded or not. The new API must be stored in the static field
        /// first, because ConnectToEventBroker reads it from there.
        /// </summary>
        private static async void EventBrokerConnectionLost(object sender, EventArgs e)
        {
            // Un-register from the old API
            eventBrokerApi.ConnectionLostEvent -= EventBrokerConnectionLost;

            // Make a new instance of the Event Broker API
            eventBrokerApi = new RemoteEventBrokerApi(ConfigurationManager.AppSettings["remoteHostUrl"]);

            Console.WriteLine(@"The Event Broker is not available anymore. Connection lost.");
            await ConnectToEventBroker();

            // Register for Event Broker Connection loss
            eventBrokerApi.ConnectionLostEvent += EventBrokerConnectionLost;
        }

        private static async Task ConnectToEventBroker()
        {
            Console.WriteLine(@"Connecting to the event broker...");

            // A fresh connector is built on each call, so it picks up the current eventBrokerApi.
            var eventBrokerConnector = new EventBrokerConnector(eventDispatcher, eventBrokerApi, iterationsBeforeTimeOut);
            var isRegistered = await eventBrokerConnector.ConnectAsync(ServerStateStatusCheckIntervalInMs);

            if (!isRegistered)
            {
                Console.WriteLine(@"The Event Broker is not available for registering events. Total reconnection and register attempts = {0}.", iterationsBeforeTimeOut);
                return;
            }

            Console.WriteLine(@"Connection established.");
            Console.WriteLine(@"Listening to incoming events...");
        }
    }
}
