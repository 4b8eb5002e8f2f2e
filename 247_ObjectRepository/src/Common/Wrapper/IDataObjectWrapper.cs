/*
 * Gives wrapper types typed access to the DataObject they hold.
 */
namespace ObjectRepository.Common.Wrapper;

public interface IDataObjectWrapper<TDataObject> where TDataObject : DataObject
{
	TDataObject DataObject { get; }
}
