/*
 * Separates picture elements from text elements; Picture is 1 and Text follows as 2.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal enum ElementKind
	{
		Picture = 1,

		Text
	}
}
