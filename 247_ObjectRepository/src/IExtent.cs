/*
 * Enumerable, disposable collection of data objects; Prefetch, Filter and Sort each return an
 * IExtent, so calls can be chained.
 */
using System;
using System.Collections;

namespace ObjectRepository;

public interface IExtent : ICollection, IEnumerable, IDisposable
{
	object[] ToArray();
	object[] ToArray(Type arrayType);
	T[] ToArray<T>() where T : DataObject;

	bool Exists();
	DataObject GetFirst();
	T GetFirst<T>() where T : DataObject;

	IExtent Prefetch(int n);
	IExtent Filter(string filterExpression, params object[] filterValues);
	IExtent Sort(string sortExpression);
}
