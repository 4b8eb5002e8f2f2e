/*
 * Lists report categories, numbered implicitly from zero in declaration order.
 */
namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    public enum ReportCategory
    {
        /// <summary>
        /// Unknown is 0, so it is the default ReportCategory value.
        /// </summary>
        Unknown,
        GartevoGeneral,
        GartevoEventLog,
        GartevoCentralServer,
        GartevoServerNvr,
        GartevoServerVrm32,
        GartevoServerVrm64,
        GartevoClientNvr,
        GartevoClientVrm,
        GartevoServerVsg32,
        GartevoServerVsg64,
        Stitcher
    }
}
