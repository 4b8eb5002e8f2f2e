/*
 * Stores detector types: each one is created from a type id and a COM image stream, looked up by
 * id, and removed singly or all together.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Ixdalin.Vms.Frontend.Shared.Maps.Interfaces;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface IDetectorTypeRepository
	{
		IList<DetectorType> GetAll();
		DetectorType Add(string typeId, IStream imageStream);
		void Remove(DetectorType detectorType);
		void RemoveAll();
		DetectorType FindById(string id);
	}
}
