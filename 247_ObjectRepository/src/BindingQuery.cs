/*
 * Finds the element set that holds a given member type for an owner and, through it, the owner's
 * own element. It looks first among the current transaction's items and only then fetches from
 * storage, in the way the member type's fetch mode asks for. All of this runs under a private
 * lock, so two concurrent callers cannot both start the same fetch.
 */
using System;
using ObjectRepository.Elements;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;
using log4net;

namespace ObjectRepository
{
	/// <summary>
	/// Query interface for checking dependencies and propagation computions.
	/// </summary>
	internal class BindingQuery : IBindingQuery
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(BindingQuery));

		private readonly TransactionMgr transactionManager;
		private readonly IElementProvider elementProvider;
		private readonly object syncRoot = new object();

		internal BindingQuery(TransactionMgr transactionManager, IElementProvider elementProvider)
		{
			this.transactionManager = transactionManager;
			this.elementProvider = elementProvider;
		}

		/// <summary>
		/// The owner's own element lives in the set keyed by the owner's type code. The result is
		/// null when no such set can be found or the set holds no element for this id.
		/// </summary>
		public IElement GetOwnerElement(ObjectId id)
		{
			IElementSet ownerStripe = GetMemberSet(id, id.TypeCode);
			if (ownerStripe == null)
				return null;

			return ownerStripe.Find(id, id.TypeCode);
		}

		/// <summary>
		/// Tries, in this order: a transaction item keyed by owner only, a transaction item keyed
		/// by type only, then a fetch chosen by the member attribute. It returns null when the type
		/// code has no member attribute, and throws for a fetch mode that is neither stripe nor
		/// object fetching.
		/// </summary>
		public IElementSet GetMemberSet(ObjectId ownerId, TypeCode typeCode)
		{
			var setKey = new SetKey { _Version = ElementVersion.Latest, _Owner = ownerId };

			lock (this.syncRoot)
			{
				var typelocalStripe = this.transactionManager.GetTransactionItem(setKey) as ElementSet;
				if (typelocalStripe != null)
				{
					return typelocalStripe;
				}

				var typeStripeKey = new SetKey { _TypeCode = typeCode, _Version = ElementVersion.Latest };
				var typeStripe = this.transactionManager.GetTransactionItem(typeStripeKey) as ElementSet;
				if (typeStripe != null)
				{
					return typeStripe;
				}

				var attribute = TypeManager.GetMemberAttribute(typeCode);
				if (attribute == null)
					return null;

				// Stripe fetching loads the whole type stripe through the transaction manager.
				// Object fetching, below, loads only this owner's set through the element
				// provider.
				if (attribute.HasFetchMode(FetchMode.StripeFetching))
				{
					var metaResult = this.transactionManager.GetElementData(new ISetKey[] { typeStripeKey });
					
					typeStripe = metaResult.ElementData[0] as ElementSet;

					return typeStripe;
				}
				else if (attribute.HasFetchMode(FetchMode.ObjectFetching))
				{
					Logger.InfoFormat("ownerId={0}/typeCode={1} - trying to find ownerStripe by GetElementData (FetchMode.ObjectFetching)", ownerId.DebugInfo, typeCode.DebugInfo);
					var metaResult = this.elementProvider.GetElementData(new ISetKey[] { setKey });

					typelocalStripe = metaResult.ElementData[0] as ElementSet;

					// The list-owners set is requested with the same owner and type code, and the
					// data it returns is not used here.
					if (attribute.HasFetchMode(FetchMode.ListObjectsFetching))
					{
						Logger.InfoFormat("ownerId={0}/typeCode={1} - FetchListOwners because of FetchMode.ListObjectsFetching", ownerId.DebugInfo, typeCode.DebugInfo);
						var listOwnersKey = new SetKey { _Version = ElementVersion.Latest, _Owner = ownerId, _TypeCode = typeCode, Style = SetStyle.ListOwnersSet };
						this.elementProvider.GetElementData(new ISetKey[] { listOwnersKey });
					}

					return typelocalStripe;
				}
				else
					throw new RepositoryException("Unsupported fetch mode: " + attribute.FetchMode.ToString());
			}
		}
	}
}
