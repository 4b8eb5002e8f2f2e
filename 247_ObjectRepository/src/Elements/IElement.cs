/*
 * Read view of one stored element: its id, version, type code, raw content, owner and reference
 * ids, plus its state, a delete call and value access by data type.
 */
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Elements;

public interface IElement
{
	ElementId Id { get; }
	ElementVersion Version { get; }
	TypeCode TypeCode { get; }
	byte[] Content { get; }
	ObjectId RefId { get; }
	ObjectId OwnerId { get; }
	void Delete();
	bool IsDeleted { get; }
	bool IsModified { get; }
	IElementData ElementData { get; }
	ElementState State { get; }
	ValueAccessor GetValue(ValueDataType valueDataType);
}
