/*
 * Contract for turning report parameters into generated report data.
 */
namespace Ixdalin.Vms.Config.Reporting
{
    internal interface IReportGenerator
    {
        ReportData Generate(ReportParameters parameters);
    }
}
