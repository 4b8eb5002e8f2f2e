/*
 * A data item holding subject groups bound as aggregate, not composite, with a fresh
 * ValueCollection wrapper returned on each read; the TRS video stream keeps one as its authorized
 * groups.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    public class AuthorizedSubjectGroupsDataItem : CoreDataItem
    {
        [DataMember(typeof(SubjectGroupDataObject), Binding.Aggregate)]
        public ValueCollection<SubjectGroupDataObject> SubjectGroups
        {
            get
            {
                return new ValueCollection<SubjectGroupDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }
    }
}
