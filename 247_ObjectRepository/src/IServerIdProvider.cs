/*
 * Implementations supply one server id as a Guid through a property.
 */
using System;

namespace ObjectRepository;

public interface IServerIdProvider
{
	Guid ServerId { get; }
}
