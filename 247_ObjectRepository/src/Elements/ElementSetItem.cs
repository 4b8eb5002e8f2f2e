/*
 * A struct node pairing an Element with int Next and Prev links.
 */
namespace ObjectRepository.Elements;

internal struct ElementSetItem
{
	public int Next;

	public int Prev;

	public Element Value;
}
