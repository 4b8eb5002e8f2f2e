using System;
using System.Collections;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.TypeSystem
{
	/// <summary>
	/// Handed to IDataPackage.Upgrade and ReintegrateBranch (one per step, SchemaTool): the broker
	/// the step works in, and access to stored elements by member code, also of members the
	/// runtime classes no longer declare (their codes come from TypeManager.CreateMemberCode).
	/// Not to be confused with the static ObjectRepository.Vms.MigrationHelper, which migrates
	/// whole databases.
	/// </summary>
	public class MigrationHelper
	{
		private readonly ObjectBroker broker;

		public MigrationHelper(ObjectBroker broker)
		{
			this.broker = broker;
		}

		public ObjectBroker Broker
		{
			get { return broker; }
		}

		/// <summary>The stored data as the broker's open transaction sees it.</summary>
		public IElementQuery Query
		{
			get { return broker.Transaction; }
		}

		/// <summary>
		/// The stored value of a member of ownerId as the given kind: an ObjectId for references
		/// (also ObjectId, DataObject), int, double, string, byte[], Guid, DateTime (DateTimeType) or
		/// bool (UndefinedOrOneTimeValue: a flag that reads false while it was never stored) for plain
		/// values; null if the owner holds no element of the member.
		/// </summary>
		public object GetMemberValue(ObjectId ownerId, TypeCode memberCode, ValueDataType valueDataType)
		{
			IElementSet typeSet = Query.GetTypeSet(memberCode);
			if (typeSet == null)
				return null;
			IElement element = typeSet.Find(ownerId, memberCode);
			if (element == null || element.IsDeleted)
				return valueDataType == ValueDataType.UndefinedOrOneTimeValue ? false : null;
			return ToObject(element, valueDataType);
		}

		/// <summary>The stored values of a list member of ownerId, as ValueAccessors.</summary>
		public IEnumerable GetMemberValues(ObjectId ownerId, TypeCode memberCode, ValueDataType valueDataType)
		{
			ArrayList values = new ArrayList();
			IElementSet typeSet = Query.GetTypeSet(memberCode);
			if (typeSet == null)
				return values;
			IEnumerator range = typeSet.FindRange(ownerId, memberCode);
			while (range.MoveNext())
			{
				IElement element = (IElement)range.Current;
				if (!element.IsDeleted)
					values.Add(element.GetValue(valueDataType));
			}
			return values;
		}

		private static object ToObject(IElement element, ValueDataType valueDataType)
		{
			ValueAccessor value = element.GetValue(valueDataType);
			switch (valueDataType)
			{
				case ValueDataType.Reference:
				case ValueDataType.KeyReference:
				case ValueDataType.ObjectId:
				case ValueDataType.DataObject:
					return element.RefId;
				case ValueDataType.Guid:
					return (Guid)value;
				case ValueDataType.DateTimeType:
					return (DateTime)value;
				case ValueDataType.UndefinedOrOneTimeValue:
					return (bool)value;
				case ValueDataType.Integer:
					return (int)value;
				case ValueDataType.Float:
					return (double)value;
				case ValueDataType.String:
					return (string)value;
				case ValueDataType.Binary:
					return (byte[])value;
				default:
					return value;
			}
		}

		/// <summary>
		/// Copies the stored elements between the member memberName of classType and the member
		/// code otherCode, for every object of classType that holds elements under one of them and
		/// none under the other: values moved to a member of another code (a renamed member, a
		/// member moved to a base class, a new base member) stay readable, whichever side is the
		/// former one.
		/// </summary>
		public void MemberCopy(Type classType, string memberName, TypeCode otherCode)
		{
			TypeCode memberCode = TypeManager.GetMemberCode(classType, memberName);
			if (memberCode == TypeCode.Null)
				throw new RepositoryException("no type information registered for member: " + memberName + " of class " + classType.Name);
			if (memberCode == otherCode)
				return;
			CopyElements(classType, otherCode, memberCode, false);
			CopyElements(classType, memberCode, otherCode, false);
		}

		/// <summary>
		/// The member memberName of classType is now stored under another value data type, which
		/// changes its code: the elements stored under the code of the former type (formerType)
		/// are moved to the member's current code.
		/// </summary>
		public void MemberTypeChange(Type classType, string memberName, ValueDataType formerType)
		{
			TypeCode memberCode = TypeManager.GetMemberCode(classType, memberName);
			if (memberCode == TypeCode.Null)
				throw new RepositoryException("no type information registered for member: " + memberName + " of class " + classType.Name);
			DataMemberAttribute attribute = TypeManager.GetMemberAttribute(memberCode);
			string memberKey = attribute != null && !string.IsNullOrEmpty(attribute.TypeKey) ? attribute.TypeKey : memberName;
			TypeCode formerCode = TypeManager.CreateMemberCode(TypeManager.GetClassCode(attribute != null && attribute.DeclaringClass != null ? attribute.DeclaringClass : classType), memberKey, formerType);
			if (formerCode == memberCode)
				return;
			CopyElements(classType, formerCode, memberCode, true);
		}

		/// <summary>
		/// Members of classType now kept in the object's bit data (StorageMode BitIndex or Embed)
		/// were stored as elements of their own before: their values are written through the
		/// object, which puts them into the bit data, and the former elements are deleted.
		/// </summary>
		public void MigrateToBitMembers(Type classType)
		{
			ArrayList bitMembers = new ArrayList();
			foreach (TypeCode memberCode in TypeManager.GetMemberCodes(classType))
			{
				DataMemberAttribute attribute = TypeManager.GetMemberAttribute(memberCode);
				if (attribute != null && attribute.IsBitMember && memberCode != TypeManager.GetBitDataCode(TypeManager.GetClassCode(classType)))
					bitMembers.Add(memberCode);
			}
			if (bitMembers.Count == 0)
				return;

			foreach (DataObject dataObject in broker[classType].ToArray())
			{
				foreach (TypeCode memberCode in bitMembers)
				{
					IElementSet typeSet = Query.GetTypeSet(memberCode);
					if (typeSet == null)
						continue;
					Element former = typeSet.Find(dataObject.Id, memberCode) as Element;
					if (former == null || former.IsDeleted)
						continue;
					DataMemberAttribute attribute = TypeManager.GetMemberAttribute(memberCode);
					ValueAccessor value = attribute.ValueDataType == ValueDataType.Reference
						? (ValueAccessor)dataObject.GetRef(former.RefId)
						: former.GetValue(attribute.ValueDataType);
					((IBrokerObject)dataObject).SetValue(memberCode, value);

					dataObject.FetchOwnerSet();
					Element stored = dataObject.ownerSet.Import(former);
					stored.Delete();
				}
			}
		}

		/// <summary>
		/// For each object of classType with elements under fromCode and none under toCode, adds
		/// copies of them under toCode to the object's set; with deleteSource the elements under
		/// fromCode are deleted.
		/// </summary>
		private void CopyElements(Type classType, TypeCode fromCode, TypeCode toCode, bool deleteSource)
		{
			IElementSet fromSet = Query.GetTypeSet(fromCode);
			if (fromSet == null)
				return;
			IElementSet toSet = Query.GetTypeSet(toCode);

			foreach (DataObject dataObject in broker[classType].ToArray())
			{
				ObjectId ownerId = dataObject.Id;
				if (fromSet.CountRange(ownerId, fromCode) == 0)
					continue;
				if (toSet != null && toSet.CountRange(ownerId, toCode) > 0)
					continue;

				dataObject.FetchOwnerSet();
				ElementSet ownerSet = dataObject.ownerSet;
				IEnumerator range = fromSet.FindRange(ownerId, fromCode);
				while (range.MoveNext())
				{
					Element source = (Element)range.Current;
					if (source.IsDeleted)
						continue;
					Element copy = ownerSet.CreateNewElement(source.Id, toCode, ownerId);
					copy.SetValues(source.Content, source.RefId);
					ownerSet.Add(copy);
					if (deleteSource)
						ownerSet.Import(source).Delete();
				}
			}
		}
	}
}
