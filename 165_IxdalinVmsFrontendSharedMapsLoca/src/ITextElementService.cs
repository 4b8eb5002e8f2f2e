/*
 * Extends the element service so it can also set the text of a text element.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface ITextElementService : IElementService
	{
		void SetText(ITextElement element, string text);
	}
}
