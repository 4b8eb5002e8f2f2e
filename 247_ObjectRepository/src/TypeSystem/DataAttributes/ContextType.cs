/*
 * Context kinds 0 to 9; the explicit values continue the implicit sequence.
 */
namespace ObjectRepository.TypeSystem.DataAttributes;

public enum ContextType
{
	None,
	Parent,
	Child,
	Context = 3,
	Device = 4,
	Project = 5,
	RecorderPageId = 6,
	Task = 7,
	UserName = 8,
	VrmPoolPageId = 9
}
