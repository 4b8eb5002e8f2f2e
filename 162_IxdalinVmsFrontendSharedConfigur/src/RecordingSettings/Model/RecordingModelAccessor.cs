using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>Holds the recording settings page's current model (shared by its setting models and controller).</summary>
    public class RecordingModelAccessor
    {
        public RecordingDataModel Model { get; set; }
    }
}
