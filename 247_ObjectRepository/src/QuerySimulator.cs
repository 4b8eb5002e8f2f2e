/*
 * Presents existing query results with a batch of pending changes laid over them, so checks see
 * the data as if the changes were already applied. The constructor indexes the modified elements
 * by type, owner, reference and id. Each query clones the underlying set, applies the matching
 * changes and makes the copy read-only, so the underlying sets are not changed. Type and lookup
 * sets are cached per code; owner and reference sets are rebuilt on every call. Binding queries
 * are answered from the simulated type sets.
 */
using System;
using System.Collections;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	internal class QuerySimulator : IElementQuery, IBindingQuery
	{
		private object syncRoot;
		private IElementQuery elementQuery;
		private Hashtable typeDataChanges = new Hashtable();
		private Hashtable ownerDataChanges = new Hashtable();
		private Hashtable refDataChanges = new Hashtable();
		private Hashtable modifiedElements = new Hashtable();
		private Hashtable typeSetCache = new Hashtable();
		
		public QuerySimulator(IElementQuery elementQuery, IElementData changes, object syncRoot)
		{
			this.syncRoot = syncRoot;
			this.elementQuery = elementQuery;
			PrepareChanges(changes);
		}

		/// <summary>
		/// An unchanged type returns the underlying set itself, uncopied. A changed type gets a
		/// clone, or a new empty set when none exists. The result, even null, is cached by type
		/// code.
		/// </summary>
		private IElementSet GetTypeSet(SetKey setKey)
		{
			TypeCode typeCode = setKey._TypeCode;

			ElementSet typeSet = elementQuery.GetTypeSet(typeCode) as ElementSet;

			if (typeDataChanges.Contains(typeCode))
			{
				if (typeSet == null)
					typeSet = new ElementSet(null, false, syncRoot);
				else
					typeSet = typeSet.Clone() as ElementSet;
				ApplyChanges(typeSet, (ArrayList)typeDataChanges[typeCode]);
				typeSet.MakeReadOnly();
			}

			typeSetCache.Add(typeCode, typeSet);
			return typeSet;
		}

		/// <summary>
		/// Only modified elements are indexed. Each one goes into its type list and owner list, and
		/// into the reference list when its RefId is set. modifiedElements keeps the last change
		/// per element id.
		/// </summary>
		private void PrepareChanges(IElementData changes)
		{
			foreach (IElement element in changes)
			{
				if (!element.IsModified)
				{
					continue;
				}

				if (!typeDataChanges.Contains(element.TypeCode))
					typeDataChanges[element.TypeCode] = new ArrayList();
				((ArrayList)typeDataChanges[element.TypeCode]).Add(element);

				if (!ownerDataChanges.Contains(element.OwnerId))
					ownerDataChanges[element.OwnerId] = new ArrayList();
				((ArrayList)ownerDataChanges[element.OwnerId]).Add(element);

				if (element.RefId != ObjectId.Null)
				{
					if (!refDataChanges.Contains(element.RefId))
						refDataChanges[element.RefId] = new ArrayList();
					((ArrayList)refDataChanges[element.RefId]).Add(element);
				}

				modifiedElements[element.Id] = element;
			}
		}

		/// <summary>
		/// Deletion is checked first, then Added, then Modified. An added element is imported only
		/// when absent, while deletes and modifications touch only elements already present; a
		/// delete or modification of a missing element has no effect.
		/// </summary>
		private void ApplyChanges(ElementSet elementSet, ICollection changes)
		{
			foreach (Element change in changes)
			{
				if (change.IsDeleted)
				{
					Element element = elementSet.Find(change.OwnerId, change.TypeCode, change.Id);
					if (element != null)
						element.SetDeleted(true);
				}
				else if ((change.State & ElementState.Added) == ElementState.Added)
				{
					Element element = elementSet.Find(change.OwnerId, change.TypeCode, change.Id);
					if (element == null)
						elementSet.Import(change);
				}
				else if ((change.State & ElementState.Modified) == ElementState.Modified)
				{
					Element element = elementSet.Find(change.OwnerId, change.TypeCode, change.Id);
					if (element != null)
						element.SetValues(change.Content, change.RefId);
				}
			}
		}

		// IQuery
		IElementSet IElementQuery.GetTypeSet(TypeCode typeCode)
		{
			if (typeSetCache.Contains(typeCode))
				return (IElementSet)typeSetCache[typeCode];

			SetKey setKey = new SetKey();
			setKey._Version = ElementVersion.Latest;
			setKey._TypeCode = typeCode;
			return this.GetTypeSet(setKey);
		}

		/// <summary>
		/// Lookup sets share typeSetCache under the lookup code and are resolved through the same
		/// type-set path.
		/// </summary>
		IElementSet IElementQuery.GetLookupSet(TypeCode memberCode)
		{
			TypeCode lookupCode = TypeManager.GetLookupCode(memberCode);
			if (typeSetCache.Contains(lookupCode))
				return (IElementSet)typeSetCache[lookupCode];

			SetKey setKey = new SetKey();
			setKey._TypeCode = lookupCode;
			setKey._Version = ElementVersion.Latest;
			setKey._Lookup = true;
			return this.GetTypeSet(setKey);
		}

		// IQuery
		IElementSet IElementQuery.GetOwnerSet(ObjectId ownerId)
		{
			// An owner with no pending changes gets the underlying set itself; otherwise a patched
			// read-only copy is built anew on each call.
			ElementSet ownerSet = elementQuery.GetOwnerSet(ownerId) as ElementSet;
			if (!ownerDataChanges.Contains(ownerId))
				return ownerSet;

			if (ownerSet == null)
				ownerSet = new ElementSet(null, false, syncRoot);
			else
				ownerSet = ownerSet.Clone() as ElementSet;
			ApplyChanges(ownerSet, (ArrayList)ownerDataChanges[ownerId]);
			ownerSet.MakeReadOnly();
			return ownerSet;
		}

		// IQuery
		IElementSet IElementQuery.GetRefSet(ObjectId refId)
		{
			ElementSet refSet = (ElementSet)elementQuery.GetRefSet(refId);
			return CreateSimulatedRefSet(refId, refSet);
		}

		// IBindingQuery
		IElement IBindingQuery.GetOwnerElement(ObjectId ownerId)
		{
			ElementSet typeSet = ((IElementQuery)this).GetTypeSet(ownerId.TypeCode) as ElementSet;
			if (typeSet == null)
				return null;
			
			return typeSet.Find(ownerId, ownerId.TypeCode);
		}

		// IBindingQuery
		IElementSet IBindingQuery.GetMemberSet(ObjectId ownerId, TypeCode typeCode)
		{
			// ownerId is not used: the whole simulated type set is returned, and callers narrow it
			// by owner when they search.
			return ((IElementQuery)this).GetTypeSet(typeCode);
		}

		// IQuery
		IElement IElementQuery.GetMemberElement(ObjectId ownerId, ElementId id, TypeCode typeCode)
		{
			ElementSet typeSet = ((IBindingQuery)this).GetMemberSet(ownerId, typeCode) as ElementSet;
			if (typeSet == null)
				return null;

			return typeSet.Find(ownerId, typeCode, id);
		}

		/// <summary>
		/// Starting from a copy of the base reference set, it removes elements whose change points
		/// them elsewhere or deletes them. It then applies changes to elements still pointing at
		/// refId, then every change that targets refId, which also imports newly added referrers.
		/// </summary>
		internal IElementSet CreateSimulatedRefSet(ObjectId refId, ElementSet refSet)
		{
			ElementSet rootSet;
			if (refSet == null)
				rootSet = new ElementSet(null, false, syncRoot);
			else
				rootSet = refSet.Clone() as ElementSet;
			ArrayList changesInSet = new ArrayList();

			// remove elements from rootset whichs ref is different or which are deleted in transaction
			if (refSet != null)
			{
				foreach (Element toSimulate in refSet)
				{
					Element change = (Element)modifiedElements[toSimulate.Id];
					if (change != null)
					{
						// For example, if a base element referring to refId A now has a change
						// with RefId B, it is removed from A's set, and B's set picks it up
						// through refDataChanges.
						if (change.RefId != refId || change.IsDeleted)
							rootSet.Remove(toSimulate.OwnerId, toSimulate.TypeCode, toSimulate.Id);
						else
							changesInSet.Add(change);
					}
				}
			}

			if (changesInSet.Count > 0)
				ApplyChanges(rootSet, changesInSet);

			if (refDataChanges.Contains(refId))
				ApplyChanges(rootSet, (ArrayList)refDataChanges[refId]);

			rootSet.MakeReadOnly();
			return rootSet;
		}
	}
}
