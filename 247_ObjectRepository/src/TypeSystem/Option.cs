/*
 * Option flags; Default and BindingAggregate are both 0, and BindingBidirectional 0xC = 4 | 8.
 */
namespace ObjectRepository.TypeSystem;

public enum Option
{
	Default,
	SecuredWrite,
	SecuredReadWrite = 3,
	BindingAggregate = 0,
	BindingComposite = 4,
	BindingDependency = 8,
	BindingBidirectional = 0xC,
	Unique = 0x10,
	CaseInSensitive = 0x20
}
