/*
 * Sets up the shared export factory base for the Mov export type and a time-zone service.
 */
using Ixdalin.HostApplication.Api.Time;

namespace Ixdalin.Vms.Shared.Export.Mpeg.ExportMpeg
{
	internal class MovExportFactory : ExportFactoryBase
	{
		private const ExportType ExportType = ExportType.Mov;

		/// <summary>
		/// Being protected, this constructor can only be called from derived classes.
		/// </summary>
		protected MovExportFactory(ITimeZoneService timeZoneService)
			: base(timeZoneService, ExportType)
		{
		}
	}
}
