/*
 * Enumerator that can jump to a position given a params key array.
 */
using System.Collections;

namespace ObjectRepository;

public interface ISortEnumerator : IEnumerator
{
	bool MoveToKey(params object[] key);
}
