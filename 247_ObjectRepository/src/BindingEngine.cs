using System;
using System.Collections;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	/// <summary>
	/// BindingEngine handles dependency granting and cascading deletes. 
	/// </summary>
	internal class BindingEngine 
	{
		/// <summary>
		/// Both caches live until Reset; dependency answers are reused across calls.
		/// </summary>
		private object syncRoot;
		private IBindingQuery query;
		private bool disableChecking = false;
		private Hashtable checkedDependencies = new Hashtable();
		private Hashtable deletedComposites = new Hashtable();

		public BindingEngine(IBindingQuery query, object syncRoot) 
		{
			this.syncRoot = syncRoot;
			this.query = query;
		}

		public void Reset()
		{
			DisableChecking = false;
			checkedDependencies.Clear();
			deletedComposites.Clear();
		}

		/// <summary>
		/// If set to true, all checkings are disabled. 
		/// This means, that all dependendcies are alwaysed granted and deletes are not propagated.
		/// </summary>
		public bool DisableChecking 
		{
			get { return disableChecking; }
			set { disableChecking = value; }
		}

		/// <summary>
		/// Checks, if id references an existent object and performs the dependency checkings.
		/// </summary>
		public bool IsVisible(ObjectId id)
		{
			if (id == ObjectId.Null || id == ObjectId.MaxValue)
				return false;
			if (id == ObjectId.Stub)
				return true;

			object visible = checkedDependencies[id];
			if (visible == null)
			{
				// A provisional true is stored first so a dependency cycle that reaches this id
				// again ends the recursion instead of looping.
				checkedDependencies.Add(id, true);
				bool isVisible = CheckInstalledDependencies(id);
				checkedDependencies[id] = isVisible;
				return isVisible;
			}
			else
				return (bool)visible;
		}

		/// <summary>
		/// Marks the specified id as invisible in the internal cache.
		/// </summary>
		public void MarkAsInvisible(ObjectId id)
		{
			checkedDependencies[id] = false;
		}

		/// <summary>
		/// Marks the specified id as deleted. This is useful for removing dependings composite
		/// objects from the deletion propagations, because dependent lookup pointers are deleted before
		/// (the existence check of composite members is postponed to the database integrity query.)
		/// </summary>
		public void MarkCompositeMemberDeleted(ElementId id)
		{
			deletedComposites[id] = null;
		}

		/// <summary>
		/// Gathers every owner reachable through composites that would be orphaned, and returns
		/// them as deleted elements in a new set.
		/// </summary>
		public IElementData GetDeletePropagates(ICollection ownerIdsForDelete)
		{
			Hashtable ownerIds = new Hashtable();
			foreach (ObjectId id in ownerIdsForDelete)
				CollectDeletePropagates(id, ref ownerIds);

			ElementSet result = new ElementSet(null, true, this.syncRoot);
			foreach (Element element in ownerIds.Values)
				result.Import(element.Id, element.OwnerId, element.TypeCode, element.Version, 
					true, ObjectId.Null, null, ElementState.Modified);

			return result;
		}

		private void CollectDeletePropagates(ObjectId ownerId, ref Hashtable ownerIdsForDelete)
		{
			Element owner = query.GetOwnerElement(ownerId) as Element;
			if (owner == null)
				return;

			// Owners already deleted are still traversed for their composites but are not added
			// again.
			if (!owner.IsDeleted)
				ownerIdsForDelete[ownerId] = owner;

			foreach (TypeCode memberCode in TypeManager.GetMemberCodes(TypeManager.GetClassType(ownerId.TypeCode), Binding.Composite))
			{
				ElementSet ownerStripe  = query.GetMemberSet(ownerId, memberCode) as ElementSet;
				if (ownerStripe == null)
				{
					// a missing ownerStripe does not break the ObjectFile integrity!
					continue;
				}
				
				IEnumerator composites = ownerStripe.FindRange(ownerId, memberCode);
				while (composites.MoveNext())
				{
					Element composite = composites.Current as Element;

					// Skipping refs already collected also stops cycles through composites.
					if (composite.RefId == ObjectId.Null || ownerIdsForDelete.Contains(composite.RefId))
					{
						// ref to class is null or already in delete propagation
						continue;
					}

					owner = query.GetOwnerElement(composite.RefId) as Element;
					if (owner == null || owner.IsDeleted)
					{
						continue;
					}

					ClassHeader dependencies = new ClassHeader(owner);

					// A composite object is deleted with this owner only if it has composite
					// dependencies and none of them stays visible apart from the owners being
					// deleted.
					int compositesInMultiDependant = 0;
					int validDependenciesCount = 0;

					foreach (DependencyInfo dependency in dependencies)
					{
						if ((dependency.Binding & Binding.Composite) != Binding.Composite)
							continue;

						if (dependency.Equals(DependencyInfo.NullComposite))
							continue;

						// counter for multidependant composite objects
						compositesInMultiDependant++; 
						
						if (dependency.ObjectId == ownerId || ownerIdsForDelete.Contains(dependency.ObjectId))
							continue;

						if (IsVisible(dependency.ObjectId))
						{
							// a multi-multi-dependant member has a visible dependency other than the owner
							// that means, the member must not be circularly deleted
							validDependenciesCount = -1;
						}
						else
						{
							Element pseudoOwner = query.GetOwnerElement(dependency.ObjectId) as Element;
							if (pseudoOwner != null)
								ownerIdsForDelete[dependency.ObjectId] = pseudoOwner;
						}
					}

					if (compositesInMultiDependant > 0 && validDependenciesCount == 0)
					{
						ownerIdsForDelete[composite.RefId] = owner;
						CollectDeletePropagates(composite.RefId, ref ownerIdsForDelete);
					}
				}
			}
		}

		private bool CheckInstalledDependencies(ObjectId id)
		{
			if (this.disableChecking) 
			{
				return true;
			}

			// An object is visible if it exists, is not deleted, is authorized, all its Dependency
			// bindings are visible, and at least one composite binding is confirmed by a matching
			// back-link.
			Element element = query.GetOwnerElement(id) as Element;

			// ungültige Objekte sind nicht sichtbar
			if (!(element != null && !element.IsDeleted) || element.RefId == ObjectId.MissingAuthorization)
				return false;

			if (element.Content == null)
				return true;

			ClassHeader classHeader = new ClassHeader(element);

			int compositesInMultiDependant = 0;
			bool existValidComposite = false;

			foreach (DependencyInfo dependency in classHeader)
			{
				Binding binding = dependency.Binding;

				if ((binding & Binding.Dependency) == Binding.Dependency)
				{
					// Alle abhängigen Objekte müssen installiert sein
					if (!IsVisible(dependency.ObjectId))
						return false;
				}

				// Mindestens ein abhängigendes MultiComposite muss installiert sein
				if ((binding & Binding.Composite) == Binding.Composite && !existValidComposite)
				{
					if (IsVisible(dependency.ObjectId))
					{
						ElementSet ownerStripe = query.GetMemberSet(dependency.ObjectId, dependency.MemberCode) as ElementSet;

						// A member with no set and no member attribute is accepted as valid
						// without a back-link.
						if (ownerStripe == null && TypeManager.GetMemberAttribute(dependency.MemberCode) == null)
						{
							existValidComposite = true;
							continue;
						}

						Element composite = null;

						// support for lookup indices
						if (ownerStripe != null)
							composite = ownerStripe.Find(dependency.ObjectId, dependency.MemberCode, dependency.MemberId);

						if (composite != null)
						{
							// gerade jetzt wirdקber einen Rוckwדrtslink die Existenz eines Owners bestדtigt.
							// jede hereintransferierte ObjectFile muss einen Link von der Klasse zum composite Objekt haben
							// funktioniert das Laden wie gewפhnlich nicht, da denn composite.RefId auf hereintransferierte Blackboxen verweist
							// allerdings ist das durchaus so gewollt...
							if (!composite.IsDeleted
								&& composite.RefId == element.OwnerId 
								&& !deletedComposites.Contains(composite.Id))
							{
								existValidComposite = true;
							}
						}
					}

					compositesInMultiDependant++;
				}
			}

			if (compositesInMultiDependant > 0)
			{
				if (!existValidComposite)
					return false;
			}

			return true;
		}
	}
}
