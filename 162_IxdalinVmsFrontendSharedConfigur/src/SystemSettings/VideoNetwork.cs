namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

  /// <summary>
  /// The video network adapter settings, read from the record, so later changes to the record
  /// are seen.
  /// </summary>
  internal class VideoNetwork : ConfigApiItem, IVideoNetwork
  {
    internal VideoNetwork(VideoNetworkDataObject videoNetworkDataObject) : base(videoNetworkDataObject)
    {
      // Kept here and read live; a reused wrapper sees the current values of the record.
      this.videoNetworkDataObject = videoNetworkDataObject;
    }

    private readonly VideoNetworkDataObject videoNetworkDataObject;

    /// <summary>
    /// Gets the network adapter id.
    /// </summary>
    public string NetworkAdapterId => this.videoNetworkDataObject.NetworkAdapterId;

    /// <summary>
    /// Gets the network adapter name.
    /// </summary>
    public string NetworkAdapterName => this.videoNetworkDataObject.NetworkAdapterName;

    /// <summary>
    /// Gets the local host ipv4 address.
    /// </summary>
    public string LocalHostIPv4Address => this.videoNetworkDataObject.LocalHostIPv4Address;

    internal static class Retriever
    {
      /// <summary>
      /// Must be assigned before Retrieve is used.
      /// </summary>
      internal static BaseManagement.Registry Registry { get; set; }

      /// <exception cref="System.ArgumentNullException">Thrown if videoNetworkDataObject is <see langword="null" />.</exception>
      internal static IVideoNetwork Retrieve(VideoNetworkDataObject videoNetworkDataObject)
      {
        if (videoNetworkDataObject == null)
        {
          throw new System.ArgumentNullException(nameof(videoNetworkDataObject));
        }

        // The factory runs only for a record with no registered wrapper yet; the wrapper reads
        // the record's current values.
        return Registry.ContextRegistry.RegisterIfNotExistent<VideoNetwork>(videoNetworkDataObject, _ => new VideoNetwork(videoNetworkDataObject));
      }
    }
  }
}
