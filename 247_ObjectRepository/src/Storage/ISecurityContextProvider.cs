/*
 * Supplies a security context object and raises ContextCleanup events.
 */
using System;

namespace ObjectRepository.Storage;

public interface ISecurityContextProvider
{
	object GetSecurityContext();
	event EventHandler<ContextCleanupEventArgs> ContextCleanup;
}
