/*
 * Creates an RMON event receiver device: its constructor fixes the SNMP community to "private" and
 * turns OID suffixes on for 1 to 32. It also starts the generic event list with the broker's
 * default generic RMON setting.
 */
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{
	[DataClassAttribute(typeof(SnmpTrapPackage))]
	public class RMonEventReceiverDeviceDataObject: RMonBaseDeviceDataObject
	{
		public RMonEventReceiverDeviceDataObject(){}

		public RMonEventReceiverDeviceDataObject ( String name, String address, ObjectBroker broker ) : base( name, address, "private", true, 1, 32 )
		{
			// Create all references
			GenericRMonEvents = new RMonSettingReferencesCollectionDataObject();
			// Looks up the generic definition list through the broker and takes its Default, so a
			// broker is required here. The parameterless constructor skips this step and leaves
			// GenericRMonEvents unset.
			RMonSettingDataObject rmonDefault = RMonSettingsPackage.GetRMonDefinitions( broker, RMonListTypes.Generic ).Default;
			GenericRMonEvents.RMonSettings.Add( rmonDefault );
		}

		[DataMember( typeof(RMonSettingReferencesCollectionDataObject), Binding.Composite )]
		public RMonSettingReferencesCollectionDataObject GenericRMonEvents
		{
			get
			{ 
				return (RMonSettingReferencesCollectionDataObject)( DataObject )this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}
	}
}
