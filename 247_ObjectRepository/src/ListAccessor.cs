/*
 * Gives a list member of a DataObject in accessor form: it has no content and the list data type,
 * and converting it to ValueList asks the owner for the list with memberCode, or returns null
 * without an owner.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	internal class ListAccessor : ValueAccessor
	{
		DataObject owner;
		ObjectRepository.Types.TypeCode memberCode;

		internal ListAccessor(DataObject owner, ObjectRepository.Types.TypeCode memberCode) : base(null, ObjectRepository.Types.ObjectId.Null, ValueDataType.List)
		{
			this.owner = owner;
			this.memberCode = memberCode;
		}

		public static explicit operator ValueList(ListAccessor v)
		{
			if (v.owner == null) return null;
			else return v.owner.GetListMember(v.memberCode);
		}
	}
}
