namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// A point in the viewer's world coordinates.
	/// </summary>
	internal class PointD
	{
		public PointD(double centerX, double centerY)
		{
			CenterX = centerX;
			CenterY = centerY;
		}

		public double CenterX { get; }

		public double CenterY { get; }
	}

	/// <summary>
	/// The world rectangle of a markup element: its corners (X1, Y1) and (X2, Y2).
	/// </summary>
	internal class MarkupPosition
	{
		public MarkupPosition(double x1, double y1, double x2, double y2)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		/// <summary>
		/// A rectangle of the given size centred on the given point.
		/// </summary>
		public MarkupPosition(PointD center, double width, double height)
			: this(center.CenterX - width / 2, center.CenterY - height / 2, center.CenterX + width / 2, center.CenterY + height / 2)
		{
		}

		public double X1 { get; }

		public double Y1 { get; }

		public double X2 { get; }

		public double Y2 { get; }

		public double CenterX => (X1 + X2) / 2;

		public double CenterY => (Y1 + Y2) / 2;

		public double GetWidth() => X2 - X1;

		public double GetHeight() => Y2 - Y1;
	}

	/// <summary>
	/// The background of a markup element: opaque or not, and its colour.
	/// </summary>
	internal class MarkupBackground
	{
		public MarkupBackground(bool isOpaque, uint color)
		{
			IsOpaque = isOpaque;
			Color = color;
		}

		public bool IsOpaque { get; }

		public uint Color { get; }
	}
}
