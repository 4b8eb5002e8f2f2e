/*
 * Wraps one markup drawn in the viewer. Its world centre, corner and size are read from the
 * Position it holds. Each change of position, size or background, each visibility change and each
 * bring-to-view request goes to the element service.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// A markup element drawn on the viewer; its changes go to the viewer through the element service.
	/// </summary>
	internal abstract class Element : IElement
	{
		private readonly IElementService elementService;
		private bool visible = true;

		protected Element(IElementService elementService, MarkupPosition markupPosition, MarkupBackground markupBackground)
		{
			this.elementService = elementService;
			Position = markupPosition;
			Background = markupBackground;
		}

		public ElementKind ElementKind { get; protected set; }

		public int Handle { get; set; }

		public MarkupPosition Position { get; set; }

		public MarkupBackground Background { get; set; }

		public double WorldX => Position.CenterX;

		public double WorldY => Position.CenterY;

		public double TopLeftWorldX => Position.X1;

		public double TopLeftWorldY => Position.Y1;

		public double WorldWidth => Position.GetWidth();

		public double WorldHeight => Position.GetHeight();

		public bool Visible
		{
			get => visible;
			set
			{
				// The local flag is stored first and the service is then told on every set, even
				// when the value stays the same.
				visible = value;
				elementService.SetMarkupVisibility(this, value);
			}
		}

		public void SetWorldPosition(double worldX, double worldY)
		{
			// Keeps the current width and height, while SetWorldSize keeps the current point.
			// Example: moving a 4×2 markup to (10, 20) sends the point (10, 20) with width 4 and
			// height 2.
			SetWorldSizeAndPosition(worldX, worldY, WorldWidth, WorldHeight);
		}

		public void SetWorldSize(double worldWidth, double worldHeight)
		{
			SetWorldSizeAndPosition(WorldX, WorldY, worldWidth, worldHeight);
		}

		public void SetWorldSizeAndPosition(double worldX, double worldY, double worldWidth, double worldHeight)
		{
			elementService.SetMarkupPosition(this, new MarkupPosition(new PointD(worldX, worldY), worldWidth, worldHeight));
		}

		public void SetBackgroundColor(bool isOpaque, uint color, bool invalidate = true)
		{
			elementService.SetMarkupBackground(this, new MarkupBackground(isOpaque, color), invalidate);
		}

		public void BringToView()
		{
			elementService.BringToView(this);
		}
	}
}
