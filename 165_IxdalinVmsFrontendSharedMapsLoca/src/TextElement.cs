using System.Globalization;
using System.Xml.Linq;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// A text label of a map element (e.g. a detector's name), placed above its parent element.
	/// </summary>
	internal class TextElement : Element, ITextElement
	{
		private const double HeightRatio = 0.4;
		private const double AlignmentFactor = 0.2;

		private readonly ITextElementService textElementService;
		private string text;

		public TextElement(ITextElementService textElementService, MarkupPosition markupPosition, MarkupBackground markupBackground, string text, IElement parentElement)
			: base(textElementService, markupPosition, markupBackground)
		{
			this.textElementService = textElementService;
			this.text = text;
			ParentElement = parentElement;
			ElementKind = ElementKind.Text;
		}

		public IElement ParentElement { get; set; }

		public string Text
		{
			get => text;
			set
			{
				text = value;
				textElementService.SetText(this, value);
			}
		}

		/// <summary>
		/// The viewer's markup of this text: its world rectangle and its text.
		/// </summary>
		public string GetXml()
		{
			return new XElement("text",
				new XAttribute("x1", Position.X1.ToString(CultureInfo.InvariantCulture)),
				new XAttribute("y1", Position.Y1.ToString(CultureInfo.InvariantCulture)),
				new XAttribute("x2", Position.X2.ToString(CultureInfo.InvariantCulture)),
				new XAttribute("y2", Position.Y2.ToString(CultureInfo.InvariantCulture)),
				new XAttribute("text", text ?? string.Empty)).ToString(SaveOptions.DisableFormatting);
		}

		/// <summary>
		/// Makes the label 40% of the parent's height (keeping its aspect ratio) and centres it above the parent,
		/// with a gap of 20% of its height.
		/// </summary>
		public void ResizeAndCenterToParent()
		{
			var parent = ParentElement.Position;
			var height = parent.GetHeight() * HeightRatio;
			var aspectRatio = Position.GetHeight() == 0 ? 1 : Position.GetWidth() / Position.GetHeight();
			var width = height * aspectRatio;
			var x1 = parent.X1 - ((width - parent.GetWidth()) / 2);
			var y1 = parent.Y1 - (height + (height * AlignmentFactor));
			textElementService.SetMarkupPosition(this, new MarkupPosition(x1, y1, x1 + width, y1 + height));
		}
	}
}
