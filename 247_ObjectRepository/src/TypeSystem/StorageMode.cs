/*
 * Storage modes; Default shares 0 with Stripe, and ByValue = 3 resumes right after the implicit 2
 * of BitIndex.
 */
namespace ObjectRepository.TypeSystem;

public enum StorageMode
{
	Stripe,
	Embed,
	BitIndex,
	Default = 0,
	ByValue = 3,
	ByReference = 4,
	Asynch = 5,
	Synch = 6,
	MemoryOnly = 7,
	Inherit = 8,
	Managed = 9,
	ManyToMany = 10,
	Detail = 11,
	Table = 12,
	Serialized = 13,
	Field = 14,
	Connection = 15,
	Variable = 16,
	Object = 17,
	Unbound = 18
}
