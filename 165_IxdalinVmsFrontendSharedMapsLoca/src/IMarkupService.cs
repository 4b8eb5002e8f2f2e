using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface IMarkupService
	{
 		IPictureElement CreatePictureElement(string imageStreamId, uint backgroundColor, double worldWidth, double worldHeight, double x, double y);

 		ITextElement CreateTextElement(string text, uint backgroundColor, IElement parentElement, bool invalidateRegion);
 
		void Remove(IElement element, bool invalidate);

		/// <summary>
		/// The visible area is returned through the four ref arguments as world corner coordinates.
		/// </summary>
		void GetViewRect(ref int worldX1, ref int worldY1, ref int worldX2, ref int worldY2);

		/// <summary>
		/// Image stream IDs used by picture elements refer to streams added to this cache.
		/// </summary>
		void AddStreamToViewerCache(string imageStreamId, IStream imageStream);

		void RemoveStreamFromViewerCache(string imageStreamId);

		/// <summary>
		/// Gets MarkupPosition object and returns coordinates within the screen.
		/// </summary>
		/// <param name="position">Position that should be described.</param>
		/// <returns>Returns the region occupied by the specified object.</returns>
		Rectangle GetScreenRegion(MarkupPosition position);

		/// <summary>
		/// Invalidates the specified rectangle of the viewer.
		/// </summary>
		void InvalidateViewer(Rectangle updateRegion);

		/// <summary>
		/// Invalidates the whole viewer.
		/// </summary>
		void InvalidateViewer();

		/// <summary>
		/// Invalidates the specified area. Redraws the part of map and all markups that are covered by the specified area.
		/// </summary>
		/// <param name="updateRegion">Screen region that should be redrawn.</param>
		void InvalidateViewer(Region updateRegion);
	}
}
