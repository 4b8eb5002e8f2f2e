/*
 * Queries returning element sets by type, owner, reference or lookup member, or one member element
 * of an owner.
 */
using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository;

public interface IElementQuery : IBindingQuery
{
	IElementSet GetTypeSet(TypeCode typeCode);
	IElementSet GetOwnerSet(ObjectId ownerId);
	IElement GetMemberElement(ObjectId ownerId, ElementId id, TypeCode typeCode);
	IElementSet GetRefSet(ObjectId refId);
	IElementSet GetLookupSet(TypeCode memberCode);
}
