using Ixdalin.HostApplication.Api.Time;

namespace Ixdalin.Vms.Shared.Export.Mpeg.ExportMpeg
{
	/// <summary>
	/// Base of the export factories: the time zone service the exported times are shown in and the kind of
	/// export the factory makes.
	/// </summary>
	internal abstract class ExportFactoryBase
	{
		protected ExportFactoryBase(ITimeZoneService timeZoneService, ExportType exportType)
		{
			TimeZoneService = timeZoneService;
			ExportType = exportType;
		}

		protected ITimeZoneService TimeZoneService { get; }

		protected ExportType ExportType { get; }
	}
}
