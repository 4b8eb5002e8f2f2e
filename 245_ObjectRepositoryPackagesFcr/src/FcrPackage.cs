/*
 * Declares the Fcr data package at version 1.0. Installing it adds nothing, and both migration
 * methods report failure.
 */
using System;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Fcr
{
	[DataPackage(MajorVersion = 1, MinorVersion = 0, TypeKey = "FcrPackageTypeKey")]
	public class FcrPackage:IDataPackage
	{
		#region Construction
		public void Install(ObjectBroker broker){}
		#endregion

		#region Migration
		public Boolean Upgrade(MigrationHelper helper, Int32 newMajorVersion){
			Boolean succeeded=false;
			
			return succeeded;
		}
		
		public Boolean ReintegrateBranch(MigrationHelper helper, Int32 sourceMajorVersion, String sourceBranch, out Int32 resultingVersion){
		  // The out parameter must be assigned on every path, so -1 is returned along with false.
		  resultingVersion=-1;
		  Boolean succeeded=false;
		  
		  return succeeded;
		}
		#endregion
	}
}
