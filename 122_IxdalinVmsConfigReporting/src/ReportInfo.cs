/*
 * Ties a menu command name and a display title to the generators whose reports are produced
 * together for that command.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Config.Reporting
{
    internal class ReportInfo
    {
        /// <summary>
        /// Wraps the single generator in a one-element array so both constructors store a sequence.
        /// </summary>
        public ReportInfo(IReportGenerator generator, string menuCommand, string reportName) :
            this(new[] {generator}, menuCommand, reportName)
        {
        }

        public ReportInfo(IEnumerable<IReportGenerator> generators, string menuCommand, string reportName)
        {
            Generators = generators;
            MenuCommand = menuCommand;
            ReportName = reportName;
        }

        public IEnumerable<IReportGenerator> Generators { get; private set; }
        public string MenuCommand { get; private set; }
        public string ReportName { get; private set; }
    }
}
