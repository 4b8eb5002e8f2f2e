/*
 * Resolves a conflicting element against the broker, reporting success through resolved.
 */
using ObjectRepository.Elements;

namespace ObjectRepository.TypeSystem;

public interface IConflictResolver
{
	void Resolve(ObjectBroker broker, IElement conflictingElement, out bool resolved);
}
