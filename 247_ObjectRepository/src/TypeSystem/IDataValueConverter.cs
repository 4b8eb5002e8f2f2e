/*
 * Converts a ValueAccessor into the requested ValueDataType.
 */
namespace ObjectRepository.TypeSystem;

public interface IDataValueConverter
{
	ValueAccessor Convert(ValueAccessor value, ValueDataType valueDataType);
}
