using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Ixdalin.Configuration;
using log4net;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// The process's remoting: forwards to the behavior RemotingServiceBehaviorProviderService
    /// created from the configuration.
    /// </summary>
    public static class RemotingService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RemotingService));

        public static IRemotingServiceBehavior Instance
        {
            get { return RemotingServiceBehaviorProviderService.Instance; }
        }

        public static void CreateClientChannel()
        {
            Instance.CreateClientChannel();
        }

        /// <summary>
        /// Opens the behavior's server channel on serverPort and a plain .NET Remoting ("tcp://")
        /// channel on pureRemotingPort, for clients that call without Genuine Channels. Neither is
        /// opened in local mode. True if both channels are open.
        /// </summary>
        public static bool CreateServerChannel(int serverPort, int pureRemotingPort)
        {
            if (!Instance.CreateServerChannel(serverPort))
            {
                return false;
            }
            if (ConfigurationMode.Local)
            {
                return true;
            }

            try
            {
                IDictionary properties = new Hashtable();
                properties["name"] = "PureRemotingTcpServer" + pureRemotingPort;
                properties["port"] = pureRemotingPort;
                var serverSinkProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
                serverSinkProvider.Next = new ExceptionHandlerChannelSinkProvider();
                ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverSinkProvider), false);
                Logger.InfoFormat("Tcp Channel at port {0} registered", pureRemotingPort);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to create the Tcp channel at port " + pureRemotingPort, ex);
                return false;
            }
        }

        public static object GetObject(Type remotedType, string remotedName)
        {
            return Instance.GetObject(remotedType, remotedName);
        }

        public static object GetUnauthenticatedObject(Type remotedType, string hostUri, string remotedName)
        {
            return Instance.GetUnauthenticatedObject(remotedType, hostUri, remotedName);
        }
    }
}
