namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    /// One forwarding through the SSH tunnel: a local port to a port on a host behind the server.
    /// Equal when all three values are equal (SshConnector keeps its list free of duplicates).
    /// </summary>
    public class SshPortMapping
    {
        public int LocalPort { get; set; }

        public string TargetHostName { get; set; }

        public int TargetPort { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as SshPortMapping;
            return other != null && other.LocalPort == LocalPort && other.TargetPort == TargetPort
                   && string.Equals(other.TargetHostName, TargetHostName, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return LocalPort ^ (TargetPort << 16);
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}:{2}", LocalPort, TargetHostName, TargetPort);
        }
    }
}
