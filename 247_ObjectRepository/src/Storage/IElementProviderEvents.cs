/*
 * Raises ElementDataStored with ElementDataStoredEventArgs for subscribers.
 */
using System;

namespace ObjectRepository.Storage;

public interface IElementProviderEvents
{
	event EventHandler<ElementDataStoredEventArgs> ElementDataStored;
}
