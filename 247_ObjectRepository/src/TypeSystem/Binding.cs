/*
 * Binding flags; Bidirectional 0x6 = Composite 0x2 | Dependency 0x4, and Default equals Aggregate.
 */
using System;

namespace ObjectRepository.TypeSystem;

[Flags]
public enum Binding : byte
{
	None = 0x0,
	Aggregate = 0x1,
	Composite = 0x2,
	Dependency = 0x4,
	Bidirectional = 0x6,
	Default = 0x1
}
