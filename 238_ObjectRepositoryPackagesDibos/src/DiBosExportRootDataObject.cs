/*
 * Declares a repository data object whose Exports property holds its composite child export
 * objects.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using ObjectRepository.Attributes;

namespace ObjectRepository.Packages.Dibos
{
    [DataClass(typeof(DiBosPackage))]
    public class DiBosExportRootDataObject : CoreDataObject
    {	
		/// <summary>
		/// Each read builds a new collection around the value this object's indexer returns for the
		/// getter's own MethodInfo.
		/// </summary>
		[Child]
    	[DataMember(typeof(DiBosExportDataObject), Binding.Composite)]
		public ValueCollection<DiBosExportDataObject> Exports { get { return new ValueCollection<DiBosExportDataObject>(this[System.Reflection.MethodInfo.GetCurrentMethod()], this); } }
	}
}
