namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

  /// <summary>
  /// Snapshot of the video network adapter settings: the values are copied at construction and
  /// never re-read from the record.
  /// </summary>
  internal class VideoNetwork : ConfigApiItem, IVideoNetwork
  {
    internal VideoNetwork(VideoNetworkDataObject videoNetworkDataObject) : base(videoNetworkDataObject)
    {
      // Values are captured once here; because the wrapper is reused per record, changes made to
      // the record afterwards do not show through it.
      this.NetworkAdapterId = videoNetworkDataObject.NetworkAdapterId;
      this.NetworkAdapterName = videoNetworkDataObject.NetworkAdapterName;
      this.LocalHostIPv4Address = videoNetworkDataObject.LocalHostIPv4Address;
    }

    /// <summary>
    /// Gets the network adapter id.
    /// </summary>
    public string NetworkAdapterId { get; }

    /// <summary>
    /// Gets the network adapter name.
    /// </summary>
    public string NetworkAdapterName { get; }

    /// <summary>
    /// Gets the local host ipv4 address.
    /// </summary>
    public string LocalHostIPv4Address { get; }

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

        // The factory runs only for a record with no registered wrapper yet, so the snapshot is
        // taken only once.
        return Registry.ContextRegistry.RegisterIfNotExistent<VideoNetwork>(videoNetworkDataObject, _ => new VideoNetwork(videoNetworkDataObject));
      }
    }
  }
}
