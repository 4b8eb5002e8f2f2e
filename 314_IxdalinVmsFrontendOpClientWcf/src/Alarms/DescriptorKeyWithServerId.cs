using System;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// An alarm descriptor's key together with the server it belongs to (keys are unique per server only).
    /// </summary>
    public struct DescriptorKeyWithServerId : IEquatable<DescriptorKeyWithServerId>
    {
        public DescriptorKeyWithServerId(int descriptorKey, Guid serverId)
        {
            DescriptorKey = descriptorKey;
            ServerId = serverId;
        }

        public int DescriptorKey { get; }

        public Guid ServerId { get; }

        public bool Equals(DescriptorKeyWithServerId other)
        {
            return DescriptorKey == other.DescriptorKey && ServerId == other.ServerId;
        }

        public override bool Equals(object obj)
        {
            return obj is DescriptorKeyWithServerId && Equals((DescriptorKeyWithServerId)obj);
        }

        public override int GetHashCode()
        {
            return DescriptorKey ^ ServerId.GetHashCode();
        }
    }
}
