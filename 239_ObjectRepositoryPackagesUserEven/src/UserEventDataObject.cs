/*
 * Defines a user event data object for the user events package, with no security check, adding an
 * integer Number.
 */
using System.Reflection;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserEvents
{
    [DataClass(typeof(UserEventsPackage), SecurityCheck = Secured.None)]
    public class UserEventDataObject : InputDataObject
    {
        [DataMember]
        public int Number
        {
            // The inherited indexer is keyed by the running accessor's MethodBase rather than a
            // name string.
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
