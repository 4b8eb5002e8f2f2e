/*
 * Typed settings lookup by key, each call supplying a fallback default value.
 */
namespace Ixdalin.Vms.Core.DibosManager
{
	internal interface IConfigurationReader
	{
		int GetInt( string key, int defaultValue );
		string GetString( string key, string defaultValue );
		bool GetBool( string key, bool defaultValue );
	}
}
