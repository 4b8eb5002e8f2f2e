/*
 * Groups RMON setting definitions of one list type. The settings are owned as composite members,
 * and one of them is marked as the Default through an aggregate link.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{
	[DataClassAttribute(typeof(RMonSettingsPackage))]
	public class RMonSettingDefinitionsCollectionDataObject: CoreDataObject
	{
		[DataMember(typeof(int))]
		public RMonListTypes ListType
		{
			get
			{ 
				// Stored as an int, as the DataMember type says, and converted between int and the
				// enum on every read and write.
				return (RMonListTypes)(int)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = (int)value; 
			}
		}
	
		[DataMember( typeof(RMonSettingDataObject), Binding.Composite)]
		public ValueCollection<RMonSettingDataObject> RMonSettings
		{
			get
			{ 
				return new ValueCollection<RMonSettingDataObject>( this[ MethodBase.GetCurrentMethod() ], this ); 
			}
		}

		[DataMember( typeof(RMonSettingDataObject), Binding.Aggregate )]
		public RMonSettingDataObject Default
		{
			get
			{ 
				return (RMonSettingDataObject)( DataObject )this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}


	}
}
