/*
 * Contract for a collection of element data bound to a set key and a transaction, tracking changes
 * until AcceptChanges and exposing lower and upper version margins.
 */
using System;
using System.Collections;
using ObjectRepository.Types;

namespace ObjectRepository.Elements;

public interface IElementData : ICloneable, IDisposable, ICollection, IEnumerable
{
	ISetKey SetKey { get; set; }
	int ContentVersion { get; set; }
	ITransaction Transaction { get; set; }
	object Data { get; }
	int Size { get; }
	bool IsReadOnly { get; }
	bool IsModified { get; }
	void AcceptChanges();
	ElementVersion LowerVersionMargin { get; }
	ElementVersion UpperVersionMargin { get; }
}
