/*
 * Service whose single method creates an IElementProviderService.
 */
namespace ObjectRepository.Storage;

public interface IElementService
{
	IElementProviderService CreateElementProviderService();
}
