/*
 * Fetch flags; ListObjectsFetching 6 holds the ObjectFetching bit 2 plus 4, and Default equals
 * StripeFetching.
 */
using System;

namespace ObjectRepository.TypeSystem;

[Flags]
public enum FetchMode
{
	StripeFetching = 1,
	ObjectFetching = 2,
	ListObjectsFetching = 6,
	Default = 1
}
