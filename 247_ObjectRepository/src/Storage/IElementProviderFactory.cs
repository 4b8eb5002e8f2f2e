/*
 * Factory whose single method returns an IElementProvider.
 */
namespace ObjectRepository.Storage;

public interface IElementProviderFactory
{
	IElementProvider CreateElementProvider();
}
