/*
 * A long-based set type holding only None, value 0.
 */
namespace ObjectRepository.Elements;

public enum SetType : long
{
	None
}
