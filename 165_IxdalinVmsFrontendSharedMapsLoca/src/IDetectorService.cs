/*
 * Manages detectors: they can be listed, looked up by id or by element handle, added at an x/y
 * position with a type and display name, and removed one at a time or all together. Both size
 * properties are write-only here; the current size is read through the inherited provider.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface IDetectorService : IDetectorSizeProvider
	{
		double CurrentDetectorSize { set; }
		double DefaultDetectorSize { set; }
		bool ShowDescription { get; set; }
		IEnumerable<IMarkupDetector> GetAll();
		IMarkupDetector FindById(string id);
		IMarkupDetector FindByElementHandle(int handle);
		IMarkupDetector AddDetector(string id, string typeId, string displayName, double x, double y);
		void RemoveDetector(string id);
		void RemoveAllDetectors();
	}
}
