/*
 * Starts the broker from appSettings values, keeps it running until Enter is pressed, then tears
 * it down; any startup failure is printed, and the process waits for Enter before exiting.
 */
using System;
using System.Configuration;

namespace Ixdalin.Vms.ServerSdkEventBroker.TestApplication
{
    class Program
    {
        static void Main()
        {
            try
            {
                string remoteHostUrl = ConfigurationManager.AppSettings["remoteHostUrl"];
                string user = ConfigurationManager.AppSettings["user"];
                string password = ConfigurationManager.AppSettings["password"];
                // int.Parse throws on a missing or non-numeric port, which ends up in the catch
                // below.
                int port = int.Parse(ConfigurationManager.AppSettings["port"]);

                // The broker is live once this constructor returns, because it already connects
                // and publishes the endpoint.
                ServiceManager svcManager = new ServiceManager(remoteHostUrl, user, password, port);

                Console.WriteLine("ServerSdkEventBroker successfully started; Press 'Enter' to terminate.");
                Console.ReadLine();

                svcManager.TearDown();
            }
            catch (Exception e)
            {
                Console.Write("CentralServer isn't started: " + e.Message);
                Console.ReadLine();
            }
        }
    }
}
