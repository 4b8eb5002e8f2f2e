/*
 * Extent over the stored objects of a type, enumerated by an ObjectEnumerator with no master
 * extent and with prefetching turned off.
 */
using System;
using System.Collections;
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	internal class TypeExtent: ExtentBase
	{
		public TypeExtent(ObjectBroker broker, Type extentType): base(broker,extentType,null) {}

		public override IEnumerator GetEnumerator()
		{
			return new ObjectEnumerator(broker,extentType,0);
		}
	}
}
