using System.Reflection;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;

namespace ObjectRepository.Packages.Core
{
    /// <summary>
    /// Root of the tree structure that defines the layout of all amg's (virtual analog monitor group).
    /// </summary>
    [DataClass(typeof(AnalogMonitorPackage))]
    [InstanceLimit(1)]
    public class AnalogMonitorGroupStructureDataObject : DataObject
    {
        #region Members

        /// <summary>
        /// Contained children: a group belongs to this one root, which InstanceLimit(1) keeps
        /// unique.
        /// </summary>
        [Child]
        [DataMember(typeof(AnalogMonitorGroupDataObject), Binding.Composite)]
        public ValueCollection<AnalogMonitorGroupDataObject> AmgNodes
        {
            get { return new ValueCollection<AnalogMonitorGroupDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        #endregion
    }
}
