using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor
{
    /// <summary>Tells whether a recording quality (by its id or its quality proxy's id) is used by a recording setting.</summary>
    public interface IQualityChecker
    {
        bool IsQualityInUse(Guid qualityId, Guid qualityProxyId);
    }
}
