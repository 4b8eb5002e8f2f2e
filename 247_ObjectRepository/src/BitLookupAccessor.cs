/*
 * Hands out one cached BitLookup per member code, each built over that member's lookup set and
 * lookup code. With no query, each new lookup gets a fresh empty lookup set. Invalidate empties
 * the cache under the shared lock, and GetLookup uses the same lock.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	internal class BitLookupAccessor
	{
		private IElementQuery query;
		private readonly object syncRoot;

		public BitLookupAccessor(object syncRoot)
			: this(null, syncRoot)			
		{ }

		private Dictionary<TypeCode, BitLookup> lookups = new Dictionary<TypeCode, BitLookup>();

		public BitLookupAccessor(IElementQuery query, object syncRoot)
		{
			this.query = query;
			this.syncRoot = syncRoot;
		}

		/// <summary>
		/// Without a query, the new set is keyed by the lookup code of the member, marked as a
		/// lookup and not read-only.
		/// </summary>
		internal ElementSet GetLookupSet(TypeCode memberCode)
		{
			if (query == null)
			{
				TypeCode lookupCode = TypeManager.GetLookupCode(memberCode);
				SetKey setKey = new SetKey();
				setKey._TypeCode = lookupCode;
				setKey._Version = ElementVersion.Latest;
				setKey._Lookup = true;
				return new ElementSet(setKey, false, this.syncRoot);
			}
			else
				return (ElementSet)query.GetLookupSet(memberCode);
		}

		/// <summary>
		/// The lookup is created only on first request and then reused, so every caller works on
		/// the same lookup set.
		/// </summary>
		public BitLookup GetLookup(TypeCode memberCode)
		{
			lock (this.syncRoot)
			{
				BitLookup lookup;

				if (!lookups.TryGetValue(memberCode, out lookup))
				{
					lookup = new BitLookup(GetLookupSet(memberCode), TypeManager.GetLookupCode(memberCode));
					lookups.Add(memberCode, lookup);
				}

				return lookup;
			}
		}

		public void Invalidate()
		{
			lock (this.syncRoot)
			{
				lookups.Clear();
			}
		}
	}
}
