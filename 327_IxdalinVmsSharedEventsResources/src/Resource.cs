namespace Ixdalin.Vms.Shared.EventsResources
{
    using System.Resources;

    /// <summary>
    /// The display names of the event and state types (Resource.resx).
    /// </summary>
    public static class Resource
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Ixdalin.Vms.Shared.EventsResources.Resource", typeof(Resource).Assembly);

        public static string IdConnectionState => ResourceManager.GetString(nameof(IdConnectionState));
    }
}
