using System;

namespace Ixdalin.IoCServiceProvider
{
    /// <summary>
    /// Gives the wired objects of the context provider set up by ServiceProviderSetting.
    /// </summary>
    public static class ServiceProvider
    {
        /// <summary>
        /// The object of the latest context that defines an object of type T; default(T) when no
        /// context does.
        /// </summary>
        public static T GetObject<T>()
        {
            object result = Provider.GetObject(typeof(T));
            return result == null ? default(T) : (T)result;
        }

        /// <summary>
        /// The object named so in the latest context that defines the name; throws
        /// NoSuchObjectDefinitionException when none does.
        /// </summary>
        public static T GetObject<T>(string name)
        {
            return (T)Provider.GetObject(name, typeof(T));
        }

        /// <summary>
        /// Like GetObject(name), but gives false instead of failing when no context defines the
        /// name or its object is not a T.
        /// </summary>
        public static bool TryGetObject<T>(string name, out T result)
        {
            object instance;
            bool found = Provider.TryGetObject(name, typeof(T), out instance, false);
            result = found && instance != null ? (T)instance : default(T);
            return found;
        }

        private static StackedApplicationContextProvider Provider
        {
            get
            {
                StackedApplicationContextProvider provider = StackedApplicationContextProvider.Current;
                if (provider == null)
                {
                    throw new InvalidOperationException("No context provider is set up: ServiceProviderSetting<T>.Setup() has to be called first.");
                }

                return provider;
            }
        }
    }
}
