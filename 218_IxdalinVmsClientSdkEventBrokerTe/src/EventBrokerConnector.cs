/*
 * Registers an event receiver with a remote event broker and retries a limited number of times.
 * ConnectAsync calls Connect in a loop, waits between tries and reports whether any registration
 * succeeded. Connect turns connection failures into false so the loop can keep trying, but lets
 * out-of-memory and stack-overflow exceptions escape. The dispatcher and broker API are fixed when
 * the connector is built, so a new API instance needs a new connector.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.Vms.ClientSdkEventBroker.TestApplication
{
    public class EventBrokerConnector
    {
        #region Private Fields
        private readonly EventDispatcher eventDispatcher;
        private readonly RemoteEventBrokerApi eventBrokerApi;
        #endregion

        #region Constructor
        public EventBrokerConnector(EventDispatcher eventDispatcher, RemoteEventBrokerApi eventBrokerApi, int maxTriesConnectionAttempts)
        {
            this.eventDispatcher = eventDispatcher;
            this.eventBrokerApi = eventBrokerApi;
            MaxConnectionAttempts = maxTriesConnectionAttempts;
        }
        #endregion

        #region Public Properties
        public int MaxConnectionAttempts { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// The do-while tries once before it checks the count, so at least one attempt always runs.
        /// With MaxConnectionAttempts of 3, Connect runs at counts 0, 1 and 2. Every failed try is
        /// followed by a delay, including the last one.
        /// </summary>
        public async Task<bool> ConnectAsync(int timeoutBetweenReconnectAttemptsInMs)
        {
            var connectionAttempt = 0;
            do
            {
                if (Connect())
                {
                    return true;
                }

                await Task.Delay(timeoutBetweenReconnectAttemptsInMs); 
                connectionAttempt++;
            }
            while (connectionAttempt < MaxConnectionAttempts);

            return false;
        }
        #endregion

        #region Private Methods
        private bool Connect()
        {
            try
            {
                // Unregister runs on every attempt, before Register. An exception from it is
                // caught below and counts as a failed attempt.
                eventBrokerApi.EventManager.Unregister(eventDispatcher);
                if (eventBrokerApi.EventManager.Register(eventDispatcher))
                {
                    return true;
                }

                Console.WriteLine(@"Error: Registering for events at the Event Broker failed!");
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Belikov.GenuineChannels.GenuineExceptions.CanNotConnectToRemoteHost)
            {
                return false;
            } 
            catch (Exception)
            {
                return false;
            }

            return false;
        }
        #endregion
    }
}
