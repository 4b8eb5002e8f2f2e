/*
 * Holds the provider plumbing of the storage layer. ElementProvider wraps another provider,
 * registers itself with a Database, makes Lock and Unlock idempotent, and on Dispose releases the
 * lock, leaves the database and removes the event handlers it forwarded. SecurityProvider derives
 * read and write permits from member and class security attributes and hands protected members to
 * an optional custom provider, with a nested flag that stops recursive checks.
 * ElementProviderFactory creates proxy providers. ElementService creates provider services, tracks
 * them per security context and disposes them when that context is cleaned up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem;

using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Storage
{
	/// <summary>
	/// Defines a provider encapsulating a physical element cache.
	/// </summary>
    internal class ElementProvider : IElementProvider, IDisposable, IElementProviderEvents
    {
        /// <summary>
        /// The wrapped provider that every data call forwards to; Dispose sets it to null.
        /// </summary>
        private IElementProvider elementProvider;
        private Database databaseManager = null;
		/// <summary>
		/// Handlers added through ElementDataStored are recorded here, so Dispose can unsubscribe
		/// each of them from the inner provider.
		/// </summary>
		private List<EventHandler<ElementDataStoredEventArgs>> eventHandlers = new List<EventHandler<ElementDataStoredEventArgs>>();

		private readonly object syncRoot = new object();
        private volatile bool disposed = false;
        /// <summary>
        /// Records whether this wrapper holds the inner lock, so repeated Lock or Unlock calls
        /// reach the inner provider only once per change of state.
        /// </summary>
        private bool locked = false;

        public ElementProvider(Database databaseManager, IElementProvider elementProvider)
        {
            if (databaseManager == null) throw new ArgumentNullException("databaseManager", "Database databaseManager must not be null");
            if (elementProvider == null) throw new ArgumentNullException("elementProvider", "IElementProvider elementProvider must not be null");

            databaseManager.AttachElementProvider(this);

            this.databaseManager = databaseManager;
            this.elementProvider = elementProvider;
        }

		public void Dispose()
        {
	        Dispose(true);
	        GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
			if (disposing)
			{
				lock (syncRoot)
				{
					/*
					 * Dispose must not dispose inner object, because it may
					 * change during operation without notice.
					 */
					if (!disposed)
					{
						// The disposed flag is set under syncRoot, so a second Dispose does
						// nothing.
						disposed = true;
						// Releases the inner lock if this wrapper still holds it, before the
						// references are dropped.
						Unlock();

						databaseManager.DetachElementProvider(this);

						// Only handlers registered through this wrapper are removed; subscriptions
						// made directly on the inner provider stay in place.
						IElementProviderEvents elemProvEvents = this.elementProvider as IElementProviderEvents;
						if (elemProvEvents != null)
						{
							foreach (EventHandler<ElementDataStoredEventArgs> eventHandler in eventHandlers)
							{
								elemProvEvents.ElementDataStored -= eventHandler;
							}
						}
						this.eventHandlers.Clear();

						elementProvider = null;
						databaseManager = null;
					}
				}
			}
        }

        public void Lock()
        {
            lock (syncRoot)
            {
                if (!locked)
                {
                    elementProvider.Lock();
                    locked = true;
                }
            }
        }

        public void Unlock()
        {
            lock (syncRoot)
            {
                if (locked)
                {
                    elementProvider.Unlock();
                    locked = false;
                }
            }
        }

        public IElementData GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
        {
            return elementProvider.GetElementData(setKey, out transactionVersion, out prefetched);
        }

        public ElementResult GetElementData(params ISetKey[] setKeys)
        {
            return elementProvider.GetElementData(setKeys);
        }


		public ElementResult GetElementData(ILog logger, params ISetKey[] setKeys)
		{
			return elementProvider.GetElementData(logger, setKeys);
		}

		public ElementVersion StoreElementData(IElementData elementData)
        {
            return elementProvider.StoreElementData(elementData);
        }

        public void ValidateElementData(IElementData elementData)
        {
            elementProvider.ValidateElementData(elementData);
        }

        public ElementVersion LatestVersion
        {
            get { return this.elementProvider.LatestVersion; }
        }

        public string Ident
        {
            get { return this.elementProvider.Ident; }
        }

        public void Invalidate()
        {
            this.elementProvider.Invalidate();
        }

        public void CleanupHistory(ElementVersion version)
        {
            elementProvider.CleanupHistory(version);
        }

        public void RestoreVersion(ElementVersion version)
        {
            elementProvider.RestoreVersion(version);
        }

		#region IElementProviderEvents Members

		public event EventHandler<ElementDataStoredEventArgs> ElementDataStored
		{
			add
			{
				// A null handler is ignored rather than recorded.
				if (value == null) return;

				lock (syncRoot)
				{
					eventHandlers.Add(value);
					((IElementProviderEvents)this.elementProvider).ElementDataStored += value;
				}
			}
			remove
			{
				if (value == null) return;

				lock (syncRoot)
				{
					eventHandlers.Remove(value);

					// The inner provider is type-tested here, so removal is skipped without error
					// when it does not raise the event.
					IElementProviderEvents elemProvEvents = this.elementProvider as IElementProviderEvents;
					if (elemProvEvents != null)
					{
						elemProvEvents.ElementDataStored -= value;
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Security provider which checks access through the security
	/// settings of the data classes and members, delegating protected
	/// members to an optional custom provider.
	/// </summary>
    internal class SecurityProvider : ISecurityProvider
    {
        /// <summary>
        /// Both flags start false and are changed only by BeginSecurityCheck or the protected
        /// properties; while a flag is true, every check of that kind passes.
        /// </summary>
        private bool grantReads;
        private bool grantWrites;
		private ISecurityProvider customProvider;
		/// <summary>
		/// Maps owner ids to class type codes; it is consulted only when a member's own check is
		/// Default.
		/// </summary>
		private Hashtable ownerTypes = null;
		/// <summary>
		/// Set while the custom provider runs, so any permit check it makes back into this object
		/// returns true instead of recursing.
		/// </summary>
		private bool nested = false;

		public SecurityProvider(Hashtable ownerTypes, ISecurityProvider customProvider)
        {
            this.grantReads = false;
            this.grantWrites = false;

			this.ownerTypes = ownerTypes;
			this.customProvider = customProvider;
        }

		/// <summary>
		/// Retrieves element's security check information
		/// through the used type's meta attribute
		/// </summary>
		/// <param name="ownerId">Element's owner id</param>
		/// <returns>Element's security check</returns>
		private Secured GetClassSecurityCheck(ObjectId ownerId)
		{
			// A missing owner, or a Null type code, leaves the class check at Secured.Default.
			object ownerType = ownerTypes[ownerId];
			if (ownerType != null && ((TypeCode)ownerType) != Types.TypeCode.Null)
			{
				DataClassAttribute att = TypeManager.GetClassAttribute((TypeCode)ownerType);

				return att.EffectiveSecurityCheck;
			}

			return Secured.Default;
		}

		/// <summary>
		/// Checks whether the user has sufficient rights to read an element
		/// </summary>
		/// <param name="ownerId">Element's owner id</param>
		/// <param name="memberCode">Element's member type code</param>
		/// <returns>Check result</returns>
		public bool HasReadPermit(ObjectId ownerId, TypeCode memberCode)
        {
            // Grants and nested calls are answered before any attribute lookup.
            if (grantReads || nested)
                return true;

			DataMemberAttribute att = TypeManager.GetMemberAttribute(memberCode);
			// A member without a DataMemberAttribute is not readable.
			if (att == null)
				return false;

			Secured check = att.EffectiveSecurityCheck;
			if (check == Secured.Default)
				check = GetClassSecurityCheck(ownerId);

			// Only ReadWrite restricts reads. A member marked None, or marked Default with a class
			// check that resolves to anything but ReadWrite, is readable at once.
			if (check != Secured.ReadWrite)
				return true;

			if (customProvider != null)
			{
				try
				{
					nested = true;
					return customProvider.HasReadPermit(ownerId, memberCode);
				}
				finally
				{
					nested = false;
				}
			}
			// Without a custom provider, ReadWrite members are not readable.
			return false;
        }

		/// <summary>
		/// Checks whether the user has sufficient rights to write an element
		/// </summary>
		/// <param name="ownerId">Element's owner id</param>
		/// <param name="memberCode">Element's member type code</param>
		/// <returns>Check result</returns>
		public bool HasWritePermit(ObjectId ownerId, TypeCode memberCode)
        {
            if (grantWrites || nested)
                return true;

			DataMemberAttribute att = TypeManager.GetMemberAttribute(memberCode);
			if (att == null)
				return false;

			Secured check = att.EffectiveSecurityCheck;
			if (check == Secured.Default)
				check = GetClassSecurityCheck(ownerId);

			// Writes pass freely only for None, or for Default that the class leaves unresolved.
			// Any other setting, not just ReadWrite, needs the custom provider to approve.
			if ((check == Secured.None) || (check == Secured.Default))
				return true;

			if (customProvider != null)
			{
				try
				{
					nested = true;
					return customProvider.HasWritePermit(ownerId, memberCode);
				}
				finally
				{
					nested = false;
				}
			}
			return false;
		}

		/// <summary>
		/// Grants access (used for repository setup and initilzation)
		/// </summary>
		/// <param name="elementProvider">The element provider</param>
		public void BeginSecurityCheck(IElementProvider elementProvider, out bool temporaryGrantReads, out bool temporaryGrantWrites)
        {
			// A call made while the custom provider is already running reports full grants and
			// leaves the fields unchanged.
			if (nested)
			{
				temporaryGrantReads = true;
				temporaryGrantWrites = true;
				return;
			}

			// Full grants are set before the custom provider is asked, so reads and writes it
			// performs while checking clearance pass.
			nested = true;
			this.grantReads = true;
			this.grantWrites = true;

			bool newval1 = true;
			bool newval2 = true;

			// The finally block runs even if the custom provider throws. It then applies whatever
			// newval1 and newval2 hold at that point, which is true unless they were already
			// assigned, and nested is cleared in every case.
			try
			{
				// Push allowance to custom provider (used to query the user's clearance)
				if (customProvider != null)
					customProvider.BeginSecurityCheck(elementProvider, out newval1, out newval2);
			}
			finally
			{
				// Apply the resulting settings
				temporaryGrantReads = newval1;
				temporaryGrantWrites = newval2;
				this.grantReads = newval1;
				this.grantWrites = newval2;

				nested = false;
			}
		}

		/// <summary>
		/// Determines (returns) whether reads are granted
		/// </summary>
		protected bool TemporaryGrantReads
		{
			get
			{
				return this.grantReads;
			}
			set
			{
				this.grantReads = value;
			}
		}

		/// <summary>
		/// Determines (returns) whether writes are granted
		/// </summary>
		protected bool TemporaryGrantWrites
		{
			get
			{
				return this.grantWrites;
			}
			set
			{
				this.grantWrites = value;
			}
		}

		/// <summary>
		/// Test whether administrator clearance has been provided by custom provider
		/// </summary>
		/// <returns>Test result</returns>
		public bool HasAdministrationClearance()
		{
			// Clearance holds when both grants are on, or whenever there is no custom provider.
			return (this.grantReads && this.grantWrites) || (this.customProvider == null);
		}
	}

	/// <summary>
	/// Defines a handle creating and destroying element provider
	/// instances when working with object repository contexts
	/// </summary>
	public class ElementProviderFactory : IElementProviderFactory
	{
		private readonly IElementService elementService;

		public ElementProviderFactory(IElementService elementService)
		{
			if (elementService == null) throw new ArgumentNullException("elementService", "IElementService elementService must not be null");

			this.elementService = elementService;
		}

		#region IElementProviderFactory Members

		public IElementProvider CreateElementProvider()
		{
			// Each call returns a new ElementProviderProxy over the same service; nothing is
			// cached or tracked here.
			return new ElementProviderProxy(this.elementService);
		}
		#endregion
	}

	/// <summary>
	/// Implements the factory object, which generates
	/// instances of the element provider to be used
	/// depending on the given context.
	/// </summary>
	public class ElementService : IElementService
	{
		private readonly IElementProviderFactory elementProviderFactory;
		private readonly ISecurityContextProvider securityContextProvider;

		private readonly ILog logger = LogManager.GetLogger(typeof(ElementService));

		/// <summary>
		/// Maps each live provider service to the security context it belongs to; every access is
		/// guarded by syncRoot.
		/// </summary>
		private readonly Dictionary<IElementProviderService, object> elementProviderServices = new Dictionary<IElementProviderService, object>();
		private readonly object syncRoot = new object();

        /// <summary>
        /// Constructor to bind the element provider. 
        /// </summary>
        public ElementService(IElementProviderFactory elementProviderFactory, ISecurityContextProvider securityContextProvider)
        {
            if (elementProviderFactory == null) throw new ArgumentNullException("elementProviderFactory", "IElementProviderFactory elementProviderFactory must not be null");

            this.elementProviderFactory = elementProviderFactory;
			this.securityContextProvider = securityContextProvider;

			// Without a security context provider there is no cleanup subscription, so context
			// cleanup never removes services from this instance.
			if (securityContextProvider != null)
				this.securityContextProvider.ContextCleanup += new EventHandler<ContextCleanupEventArgs>(securityContextProvider_ContextCleanup);
        }

		/// <summary>
		/// Event handler for clean up events
		/// </summary>
		/// <param name="sender">The sender of this message</param>
		/// <param name="e">The arguments, providing context information</param>
		private void securityContextProvider_ContextCleanup(object sender, ContextCleanupEventArgs e)
		{
			lock (this.syncRoot)
			{
				logger.Info(string.Format("====== context cleanup: {0} ======", e.SecurityContext));

				// Matches are collected first because Detach removes entries from the dictionary,
				// which must not change while it is being enumerated. Contexts are compared by
				// reference.
				List<IElementProviderService> contextList = new List<IElementProviderService>();
				foreach (KeyValuePair<IElementProviderService, object> pair in this.elementProviderServices)
					if (pair.Value == e.SecurityContext)
						contextList.Add(pair.Key);

				foreach (IElementProviderService elementProviderService in contextList)
				{
					// Detach takes syncRoot again; Monitor locks are re-entrant, so this nested
					// acquire on the same thread does not block.
					Detach(elementProviderService);
					elementProviderService.Dispose();
				}
			}
		}

		internal void Attach(IElementProviderService elementProviderService, object context)
		{
			lock (this.syncRoot)
			{
				// Dictionary.Add throws if the same service is attached twice.
				this.elementProviderServices.Add(elementProviderService, context);
				logger.Info(string.Format("active elementProvidersServices: {0}", this.elementProviderServices.Count));
			}
		}

		internal void Detach(IElementProviderService elementProviderService)
		{
			lock (this.syncRoot)
			{
				this.elementProviderServices.Remove(elementProviderService);
				logger.Info(string.Format("active elementProvidersServices: {0}", this.elementProviderServices.Count));
			}
		}

		#region IElementService Members

		public IElementProviderService CreateElementProviderService()
        {
			// The security context is captured when the service is created; it is null when no
			// security context provider was given.
			object securityContext = (this.securityContextProvider != null) ? this.securityContextProvider.GetSecurityContext() : null;

            IElementProvider elementProvider = this.elementProviderFactory.CreateElementProvider();
            IElementProviderService elementProviderService = new ElementProviderService(this, elementProvider, securityContext);

            return elementProviderService;
		}
		#endregion
	}
}
