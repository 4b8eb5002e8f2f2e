namespace Ixdalin.IoCServiceProvider
{
    /// <summary>
    /// Chooses the context provider the program resolves through. Setup is called once at start,
    /// before the first context is pushed.
    /// </summary>
    public static class ServiceProviderSetting<T> where T : StackedApplicationContextProvider, new()
    {
        /// <summary>
        /// Creates the provider, makes ServiceProvider resolve through it and returns it.
        /// </summary>
        public static T Setup()
        {
            var provider = new T();
            StackedApplicationContextProvider.Current = provider;
            return provider;
        }

        /// <summary>
        /// The provider Setup created; null before Setup or when it is of another type.
        /// </summary>
        public static T AppContextProvider
        {
            get { return StackedApplicationContextProvider.Current as T; }
        }
    }
}
