// Stand-in for the load balancing defaults of Vcs.VidosLite (Ixdalin.StoreManagerUI.DefaultLoadBalancing): the
// highest bit rate (Mbit/s) and session count an iSCSI controller port of a storage type may be given, depending on
// whether the controller's other port is there. The library's per-type limits are not known here, so every type gets
// the ceilings the E-Series load balancing dialog (111) is designed with: 2000 and 512.
namespace Ixdalin.StoreManagerUI
{
    public static class DefaultLoadBalancing
    {
        public static int MaximumMaxBitrate(int iscsiTypeMinor, bool otherPortExists)
        {
            return 2000;
        }

        public static int MaximumMaxSessions(int iscsiTypeMinor, bool otherPortExists)
        {
            return 512;
        }
    }
}
