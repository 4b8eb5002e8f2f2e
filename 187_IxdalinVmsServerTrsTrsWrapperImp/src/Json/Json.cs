namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Json.Configuration
{
    /// <summary>An analysis algorithm a TRS offers (configuration.getAlgorithms).</summary>
    public class Algorithm
    {
        public string AlgorithmId { get; set; }
    }
}

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Json.System
{
    /// <summary>The TRS's service version (system.getVersion).</summary>
    public class Version
    {
        public int Major { get; set; }

        public int Minor { get; set; }
    }
}
