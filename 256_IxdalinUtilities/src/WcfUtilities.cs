using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Helpers shared by the WCF services and clients.
    /// </summary>
    public static class WcfUtilities
    {
        /// <summary>
        /// Finds the certificates whose subject name contains <paramref name="subjectName"/> in the given
        /// store, valid or not. An empty collection means none was found.
        /// </summary>
        public static X509Certificate2Collection FindCertificate(string subjectName, StoreName storeName, StoreLocation storeLocation)
        {
            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                return store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The address of the client that sent the current request, or null when the context holds no
        /// remote endpoint (e.g. no context or a transport without addresses).
        /// </summary>
        public static string GetClientAddressAsString(this OperationContext operationContext)
        {
            if (operationContext == null || operationContext.IncomingMessageProperties == null)
            {
                return null;
            }

            object property;
            if (!operationContext.IncomingMessageProperties.TryGetValue(RemoteEndpointMessageProperty.Name, out property))
            {
                return null;
            }

            var endpoint = property as RemoteEndpointMessageProperty;
            return endpoint != null ? endpoint.Address : null;
        }

        /// <summary>
        /// Applies the settings every client endpoint of the system uses: the serializer of each
        /// operation accepts object graphs of any size, so large configuration and state lists pass.
        /// </summary>
        public static void SetDefaultClientBehavior(ServiceEndpoint endpoint)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                var serializerBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (serializerBehavior == null)
                {
                    serializerBehavior = new DataContractSerializerOperationBehavior(operation);
                    operation.Behaviors.Add(serializerBehavior);
                }

                serializerBehavior.MaxItemsInObjectGraph = int.MaxValue;
            }
        }
    }
}
