/*
 * Stores one scriptlet of a script as a class name and a method identifier. It is registered for
 * audit trail like ScriptObject, and ScriptletClass carries its own audit trail member attribute
 * as well.
 */
using System;
using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents one scriptlet for the Managent Server.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    [TypeSystem.DataAttributes.AuditTrailClass(TypeSystem.DataAttributes.DomainCategory.CentralConfiguration, "ScriptType")]
    public class ScriptletObject : CoreDataObject
    {
        #region DataMembers

        [TypeSystem.DataAttributes.AuditTrailMember(TypeSystem.DataAttributes.DomainType.None, "ScriptType")]
        [DataMember]
        public string ScriptletClass
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid MethodId
        {
            // The Guid cast unboxes the stored value, so a null slot throws NullReferenceException
            // instead of returning a default Guid.
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
