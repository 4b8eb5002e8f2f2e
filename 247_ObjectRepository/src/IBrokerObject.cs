/*
 * Declares what a broker-managed object must offer: initialisation with a broker, id and owner
 * set, deletion state, and member access by type code.
 */
using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository
{
	internal interface IBrokerObject
	{
		void Init(ObjectBroker broker, ObjectId id, ElementSet ownerSet);
		void OnBrokerAdd(ObjectBroker broker);

		ObjectBroker Broker { get; set; }
		IElementData ElementData { get; set; }

		void Delete();
		bool IsDeleted { get; }

		ObjectId Id { get; }
		
		/// <summary>
		/// Single-valued members are read and written through ValueAccessor, while list members are
		/// returned as an IValueList.
		/// </summary>
		ValueAccessor GetValue(TypeCode memberCode);
		void SetValue(TypeCode memberCode, ValueAccessor value);
		IValueList GetListMember(TypeCode memberCode);
		void MakeHollow();
	}
}
