/*
 * Holds the one root object whose composite child collection contains the multisite
 * ServerDataObject instances, with a display name taken from resources.
 */
using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MultisiteServer
{
    [InstanceLimit(1)]
    [DataClass(typeof(MultisiteServerPackage), SecurityCheck = Secured.ExistsQuery)]
    public class MultisiteServersRootDataObject : CoreDataObject
    {
        [Child]
        [DataMember(typeof(ServerDataObject), Binding.Composite)]
        public ValueCollection<ServerDataObject> MultisiteServers
        {
            // Each read builds a new ValueCollection over the stored value with this object as
            // owner, so additions through it act on this root's members.
            get { return new ValueCollection<ServerDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        public override string DisplayName
        {
            get { return Resources.Resources.MultisiteServersRootName; }
        }
    }
}
