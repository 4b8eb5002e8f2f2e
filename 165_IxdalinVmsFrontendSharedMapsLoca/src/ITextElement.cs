/*
 * Describes a text element tied to a parent element, holding its text and an XML form of itself.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	internal interface ITextElement : IElement
	{
		IElement ParentElement { get; set; }
		string Text { get; set; }
		string GetXml();
		void ResizeAndCenterToParent();
	}
}
