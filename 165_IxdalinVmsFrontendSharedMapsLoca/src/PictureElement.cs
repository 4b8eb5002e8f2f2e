namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// Element containig an picture. Usually used as marker on a map.
	/// </summary>
	internal class PictureElement : Element, IPictureElement
	{
		#region Fields
		private readonly IElementService elementService;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="elementService">Refercence to the element service.</param>
		/// <param name="markupPosition">The position of the element.</param>
		/// <param name="markupBackground">The background color of the element.</param>
		/// <param name="imageStreamId">ID of the picture belonging to this element.</param>
		public PictureElement(IElementService elementService, MarkupPosition markupPosition, MarkupBackground markupBackground, string imageStreamId)
			: base (elementService, markupPosition, markupBackground)
		{
			// Kept as its own field so that SetImageStreamId can ask the service to redraw this
			// element after the ID changes.
			this.elementService = elementService;

			this.ImageStreamId = imageStreamId;
			// Callers can tell picture elements from text elements by this kind, without a type
			// check.
			this.ElementKind = ElementKind.Picture;
		}
		#endregion

		#region IPictureElement Members
		/// <summary>
		/// The ID of the picture belonging to this element
		/// </summary>
		public string ImageStreamId { get; private set; }

		/// <summary>
		/// Sets the image stream ID of the site map for this picture element.
		/// </summary>
		/// <param name="imageStreamId">Image stream id.</param>
		/// <param name="invalidate">true to make the element redrawn after applying.</param>
		public void SetImageStreamId(string imageStreamId, bool invalidate)
		{
			this.ImageStreamId = imageStreamId;
			// The redraw request is always sent, even when invalidate is false; the flag is passed
			// on to the service to decide how to handle it.
			this.elementService.Redraw(this, invalidate);
		}
		#endregion
	}
}
