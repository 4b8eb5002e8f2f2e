using System.Collections.Concurrent;
using log4net;

namespace ObjectRepository.Packages.Network
{
    /// <summary>
    /// Provides the instance of INetworkAddressTranslator
    /// </summary>
    public static class NetworkAddressTranslatorProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(NetworkAddressTranslatorProvider));
        //
        // All address translator are keep in this static map, always accompanied with the broker.
        //
        private static readonly ConcurrentDictionary<IObjectBroker, INetworkAddressTranslator> AddressTranslators = new ConcurrentDictionary<IObjectBroker, INetworkAddressTranslator>();

        /// <summary>
        /// Adds the specified address translator.
        /// </summary>
        public static void Add(IObjectBroker broker, INetworkAddressTranslator addressTranslator)
        {
            if (broker == null)
            {
                throw new System.ArgumentNullException("broker");
            }
            if (addressTranslator == null)
            {
                throw new System.ArgumentNullException("addressTranslator");
            }

            // A second Add for the same broker keeps the first translator and only logs an error.
            if (AddressTranslators.TryAdd(broker, addressTranslator))
            {
                Logger.InfoFormat("Adding of {0} successful.", addressTranslator.GetType().Name);
            }
            else
            {
                Logger.ErrorFormat("Adding of {0} failed because address translator already added for the given broker.", addressTranslator.GetType().Name);
            }
        }

        /// <summary>
        /// Removes the specified address translator.
        /// </summary>
        public static void Remove(IObjectBroker broker)
        {
            if (broker == null)
            {
                throw new System.ArgumentNullException("broker");
            }

            // Removing an unknown broker logs an error but does not throw.
            if (AddressTranslators.TryRemove(broker, out _))
            {
                Logger.InfoFormat("Removing of {0} successful.", typeof(INetworkAddressTranslator).Name);
            }
            else
            {
                Logger.ErrorFormat("Removing of {0} failed.", typeof(INetworkAddressTranslator).Name);
            }
        }

        /// <summary>
        /// Gets the address translator.
        /// </summary>
        /// <returns>A <see cref="INetworkAddressTranslator"/> instance.</returns>
        public static INetworkAddressTranslator Get(IObjectBroker broker)
        {
            INetworkAddressTranslator result = null;

            // broker might be null here. This might occur due to the dubious configuration workflows when the
            // NetworkAddressDataObjects are being created, therefore we need to take care of this nullable context!
            if(broker != null)
            {
                AddressTranslators.TryGetValue(broker, out result);
            }

            // Never returns null; callers always get a translator, even for a broker with none
            // registered.
            return result ?? NullNetworkAddressTranslator.Instance;
        }
    }

    /// <summary>
    /// Class to be used when no special implementation is provided.
    /// </summary>
    internal class NullNetworkAddressTranslator : INetworkAddressTranslator
    {
        /// <summary>
        /// Used, when no special INetworkAddressTranslator instance is provided
        /// </summary>
        public static readonly NullNetworkAddressTranslator Instance = new NullNetworkAddressTranslator();

        /// <summary>
        /// Translates address without change and returns value
        /// </summary>
        public string TranslateAddress(string address)
        {
            // Returns every input unchanged, so addresses stay as stored when no translator is
            // registered.
            return address;
        }

        /// <summary>
        /// Translates protocol without change and returns value
        /// </summary>
        public string TranslateProtocol(string protocol, string address)
        {
            return protocol;
        }

        /// <summary>
        /// Translates streaming protocol without change and returns value
        /// </summary>
        public Ixdalin.Cctv.DeviceApi.StreamingProtocol TranslateStreamingProtocol(Ixdalin.Cctv.DeviceApi.StreamingProtocol streamingProtocol, string address)
        {
            return streamingProtocol;
        }

        /// <summary>
        /// Translates IP address and port in the connection string.
        /// </summary>
        public string TranslateConnectionString(string connectionString)
        {
            return connectionString;
        }
    }
}
