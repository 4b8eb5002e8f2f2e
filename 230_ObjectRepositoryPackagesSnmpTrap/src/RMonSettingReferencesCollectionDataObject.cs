/*
 * Holds aggregate references to RMON settings owned elsewhere, and can return the first one or
 * null.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{
	[DataClassAttribute(typeof(RMonSettingsPackage))]
	public class RMonSettingReferencesCollectionDataObject: CoreDataObject
	{
		[DataMember(typeof(RMonSettingDataObject), Binding.Aggregate)]
		public ValueCollection<RMonSettingDataObject> RMonSettings
		{
			get
			{ 
				return new ValueCollection<RMonSettingDataObject>( this[ MethodBase.GetCurrentMethod() ], this ); 
			}
		}
	
		public RMonSettingDataObject GetFirstReference()
		{
			if( RMonSettings.Count == 0 )
			{
				return null;
			}

			// The array is built after the count check and its length checked again, so an empty
			// result still gives null rather than an index error.
			RMonSettingDataObject[] rmonSettingArray = (RMonSettingDataObject[])RMonSettings.ToArray( typeof( RMonSettingDataObject ) );
			if( rmonSettingArray.Length == 0 )
			{
				return null;
			}

			return rmonSettingArray[ 0 ];
		}
	}
}
