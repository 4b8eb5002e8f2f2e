using System;
using System.Collections;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.TypeSystem
{
    /// <summary>
    /// A rule checked when element data is stored. HandlerType names the ValidationHandler that
    /// checks it; TypeManager keeps one handler instance per type.
    /// </summary>
    public abstract class DataValidationAttribute : Attribute
    {
        protected DataValidationAttribute(Type handlerType)
        {
            HandlerType = handlerType;
        }

        public Type HandlerType { get; }

        internal ValidationHandler Handler
        {
            get { return TypeManager.GetValidationHandler(HandlerType); }
        }
    }

    /// <summary>
    /// Checks stored data against the rules of its attributes. A store calls, in this order:
    /// BeginValidationCheck, CheckOwnerDelete / CheckOwnerAdd for deleted and added objects,
    /// CheckElementDelete / CheckElementAdd / CheckElementModify for changed elements,
    /// FinalizeValidationCheck, and always CleanupValidationCheck. The query shows the stored data
    /// with the pending changes applied.
    /// </summary>
    public abstract class ValidationHandler
    {
        protected IElementQuery Query { get; private set; }

        internal BindingEngine BindingEngine { get; private set; }

        internal virtual void BeginValidationCheck(IElementQuery query, BindingEngine bindingEngine)
        {
            Query = query;
            BindingEngine = bindingEngine;
        }

        public virtual void CheckOwnerDelete(ObjectId ownerId, DataValidationAttribute attribute, TypeCode typeCode) { }
        public virtual void CheckOwnerAdd(ObjectId ownerId, DataValidationAttribute attribute, TypeCode typeCode) { }
        public virtual void CheckElementDelete(DataValidationAttribute attribute, IElement element) { }
        public virtual void CheckElementAdd(DataValidationAttribute attribute, IElement element) { }
        public virtual void CheckElementModify(DataValidationAttribute attribute, IElement element) { }
        public virtual void FinalizeValidationCheck() { }

        public virtual void CleanupValidationCheck()
        {
            Query = null;
            BindingEngine = null;
        }
    }

    /// <summary>
    /// Refuses a value that another live element of the same member already holds.
    /// </summary>
    internal class UniqueValidationHandler : ValidationHandler
    {
        public override void CheckElementModify(DataValidationAttribute attribute, IElement element)
        {
            IElement clash = FindDuplicate(Query, element);
            if (clash != null)
                throw new UniqueException(element);
        }

        /// <summary>
        /// The first element of another owner in the member's type set whose value equals that of
        /// element (a null value never clashes), or null.
        /// </summary>
        internal static IElement FindDuplicate(IElementQuery query, IElement element)
        {
            if (element.IsDeleted || (element.Content == null && element.RefId == ObjectId.Null))
                return null;
            IElementSet typeSet = query.GetTypeSet(element.TypeCode);
            if (typeSet == null)
                return null;
            DataMemberAttribute attr = TypeManager.GetMemberAttribute(element.TypeCode);
            ValueAccessor value = element.GetValue(attr != null ? attr.ValueDataType : ValueDataType.Binary);
            IEnumerator range = typeSet.FindValueRange(element.TypeCode, value, value);
            while (range.MoveNext())
            {
                IElement other = (IElement)range.Current;
                if (!other.IsDeleted && other.OwnerId != element.OwnerId)
                    return other;
            }
            return null;
        }
    }

    /// <summary>
    /// Refuses an object that is added without a value of a NotNull member, a value set to null (or
    /// to an empty string, with TriggerStringEmpty) and the removal of the value while its object
    /// stays. Members kept in the bit data (Embed, BitIndex) are not elements and are not checked.
    /// </summary>
    internal class NotNullValidationHandler : ValidationHandler
    {
        public override void CheckOwnerAdd(ObjectId ownerId, DataValidationAttribute attribute, TypeCode typeCode)
        {
            DataMemberAttribute attr = TypeManager.GetMemberAttribute(typeCode);
            if (attr == null || attr.IsBitMember)
                return;
            IElementSet typeSet = Query.GetTypeSet(typeCode);
            IElement element = typeSet == null ? null : typeSet.Find(ownerId, typeCode);
            if (element == null || element.IsDeleted)
                throw NullValue(attr, Query.GetOwnerElement(ownerId));
        }

        public override void CheckElementModify(DataValidationAttribute attribute, IElement element)
        {
            DataMemberAttribute attr = TypeManager.GetMemberAttribute(element.TypeCode);
            if (attr == null)
                return;
            bool empty = element.Content == null && element.RefId == ObjectId.Null;
            if (!empty && ((NotNullAttribute)attribute).TriggerStringEmpty && attr.ValueDataType == ValueDataType.String)
                empty = string.IsNullOrEmpty((string)element.GetValue(ValueDataType.String));
            if (empty)
                throw NullValue(attr, element);
        }

        public override void CheckElementDelete(DataValidationAttribute attribute, IElement element)
        {
            IElement owner = Query.GetOwnerElement(element.OwnerId);
            if (owner != null && !owner.IsDeleted)
                throw NullValue(TypeManager.GetMemberAttribute(element.TypeCode), element);
        }

        private static ValidationException NullValue(DataMemberAttribute attr, IElement element)
        {
            string member = attr == null ? "?" : (attr.DeclaringClass != null ? attr.DeclaringClass.Name + "." : "") + attr.MemberName;
            return new ValidationException(string.Format("member '{0}' must not be null!", member),
                element == null ? new IElement[0] : new IElement[] { element });
        }
    }

    /// <summary>
    /// Refuses an added object once more live objects of its class exist than the limit allows.
    /// </summary>
    internal class InstanceLimitValidationHandler : ValidationHandler
    {
        public override void CheckOwnerAdd(ObjectId ownerId, DataValidationAttribute attribute, TypeCode typeCode)
        {
            // Called for every member code of the added object; the class code is the one
            // carrying the class attribute.
            if (typeCode != ownerId.TypeCode)
                return;
            IElementSet typeSet = Query.GetTypeSet(typeCode);
            if (typeSet == null)
                return;
            int count = 0;
            foreach (IElement element in typeSet)
                if (element.Id == element.OwnerId && !element.IsDeleted)
                    count++;
            int limit = ((InstanceLimitAttribute)attribute).Limit;
            if (count > limit)
            {
                IElement owner = typeSet.FindOwner(ownerId);
                Type classType = TypeManager.GetClassType(typeCode);
                throw new ValidationException(string.Format("instance limit of {0} exceeded for class '{1}'!", limit, classType != null ? classType.Name : typeCode.ToString()),
                    owner == null ? new IElement[0] : new IElement[] { owner });
            }
        }
    }
}

namespace ObjectRepository.TypeSystem.MetaData
{
    /// <summary>
    /// Base-to-derived edges of the registered data classes.
    /// </summary>
    public class InheritanceGraph
    {
        private readonly Hashtable children = new Hashtable();

        public void AddType(Type type)
        {
            if (type.BaseType == null)
                return;
            ArrayList list = children[type.BaseType] as ArrayList;
            if (list == null)
            {
                list = new ArrayList();
                children[type.BaseType] = list;
            }
            if (!list.Contains(type))
                list.Add(type);
        }

        /// <summary>The registered classes deriving directly from type.</summary>
        public Type[] Children(Type type)
        {
            ArrayList list = children[type] as ArrayList;
            return list == null ? new Type[0] : (Type[])list.ToArray(typeof(Type));
        }
    }
}
