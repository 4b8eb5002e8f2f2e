/*
 * Sends GetElementData to the logger-taking overload when the provider is an ElementProvider or a
 * StorageManager, checked in that order. Any other implementation gets the interface method, and
 * the logger is not passed to it.
 */
using log4net;
using ObjectRepository.Elements;

namespace ObjectRepository.Storage
{
    public static class ElementProviderExtensions
    {
        public static ElementResult GetElementData(this IElementProvider elementProviderIf, ILog logger, params ISetKey[] setKeys)
        {
            var elementProvider = elementProviderIf as ElementProvider;
            if (elementProvider != null)
            {
                return elementProvider.GetElementData(logger, setKeys);
            }

            var storageManager = elementProviderIf as StorageManager;
            if (storageManager != null)
            {
                return storageManager.GetElementData(logger, setKeys);
            }

            return elementProviderIf.GetElementData(setKeys);
        }
    }
}
