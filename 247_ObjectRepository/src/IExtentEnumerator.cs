/*
 * Object enumerator that also carries a settable prefetch count.
 */
using System.Collections;

namespace ObjectRepository;

internal interface IExtentEnumerator : IEnumerator
{
	int Prefetch { get; set; }
}
