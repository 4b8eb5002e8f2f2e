namespace Ixdalin.Cctv.VideoApi.Search.Vca
{
    using System.Collections.Generic;

    /// <summary>The implementations (plug-in id, name) that can search a recorded VCA method.</summary>
    public interface IVcaMethodService
    {
        IEnumerable<KeyValuePair<uint, string>> GetMethods(uint methodId);
    }

    /// <summary>What the client knows of a search plug-in: its ranking among others and whether it needs a licence.</summary>
    public class MethodDescriptor
    {
        public MethodDescriptor(uint pluginId, int ranking, bool needsLicense)
        {
            PluginId = pluginId;
            Ranking = ranking;
            NeedsLicense = needsLicense;
        }

        public uint PluginId { get; }

        public int Ranking { get; }

        public bool NeedsLicense { get; }
    }

    /// <summary>The descriptors of the search plug-ins installed (registered by them); an unknown plug-in ranks lowest and needs a licence.</summary>
    public class MethodDescriptorProvider
    {
        private static readonly Dictionary<uint, MethodDescriptor> Descriptors = new Dictionary<uint, MethodDescriptor>();

        public static void Register(MethodDescriptor descriptor)
        {
            lock (Descriptors) Descriptors[descriptor.PluginId] = descriptor;
        }

        public MethodDescriptor GetDescriptorByPluginId(uint pluginId)
        {
            lock (Descriptors) return Descriptors.TryGetValue(pluginId, out var descriptor) ? descriptor : new MethodDescriptor(pluginId, 0, true);
        }
    }
}
