namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces
{
    /// <summary>Keeps a failover VRM with its primary (045's VRM scan hands it on; no file calls a member).</summary>
    public interface IFailoverVrmManager
    {
    }

    /// <summary>Makes the modifiers of a VRM's options (045's VRM scan hands it on; no file calls a member).</summary>
    public interface IVrmOptionModifierFactory
    {
    }
}
