/*
 * Event data that carries one security context object, given at construction and exposed
 * read-only.
 */
using System;

namespace ObjectRepository.Storage
{
	public class ContextCleanupEventArgs : EventArgs
	{
		private readonly object securityContext;

		public ContextCleanupEventArgs(object securityContext)
		{
			this.securityContext = securityContext;
		}

		public object SecurityContext
		{
			get { return securityContext; }
		}
	}
}
