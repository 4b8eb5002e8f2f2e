namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface IElementService
	{
		/// <summary>
		/// Converts the coordinates of the vertex which defines the position of the specified point from World
		/// coordinate system to Top Left coordinate system.
		/// </summary>
		/// <param name="worldPointD">The point described in the World coordinate system.</param>
		/// <returns>Top Left coordinates of the vertex describing the position of the given point.</returns>
		PointD ConvertWorldPositionToTopLeftPosition(PointD worldPointD);
		void BringToView(IElement element);
		/// <summary>
		/// invalidate controls whether the viewer region is invalidated as part of the redraw.
		/// </summary>
		void Redraw(IElement element, bool invalidate);
		MarkupPosition GetMarkupPosition(IElement element);
		void SetMarkupPosition(IElement element, MarkupPosition position);
		void SetMarkupBackground(IElement element, MarkupBackground background, bool invalidate);
		void SetMarkupVisibility(IElement element, bool isVisible);
		int GetCurrentPage();
	}
}
