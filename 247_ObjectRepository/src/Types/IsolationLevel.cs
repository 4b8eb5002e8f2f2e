/*
 * Default and CommittedRead share 0; RepeatableRead is implicitly 1.
 */
namespace ObjectRepository.Types;

public enum IsolationLevel
{
	Default,
	CommittedRead = 0,
	RepeatableRead
}
