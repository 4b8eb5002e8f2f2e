/*
 * Describes a markup element placed in world coordinates, with a reference point, a top-left
 * corner and a size, plus a handle, visibility and a background.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface IElement
	{
		ElementKind ElementKind { get; }
		int Handle { get; set; }
		MarkupPosition Position { get; set; }
		MarkupBackground Background { get; set; }
		double WorldX { get; }
		double WorldY { get; }
		double TopLeftWorldX { get; }
		double TopLeftWorldY { get; }
		double WorldWidth { get; }
		double WorldHeight { get; }
		bool Visible { get; set; }
		void SetWorldPosition(double worldX, double worldY);
		void SetWorldSize(double worldWidth, double worldHeight);
		void SetWorldSizeAndPosition(double worldX, double worldY, double worldWidth, double worldHeight);
		/// <summary>
		/// When invalidate is omitted it defaults to true.
		/// </summary>
		void SetBackgroundColor(bool isOpaque, uint color, bool invalidate = true);
		void BringToView();
	}
}
