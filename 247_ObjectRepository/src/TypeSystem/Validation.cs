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
