/*
 * Stores one script: its name, code, language and type, the names of assemblies it references, and
 * the scriptlets it contains. The class attribute registers it for audit trail under central
 * configuration. ScriptCode is flagged as a large member. Both collections are read-only
 * properties that wrap the stored value in a new ValueCollection on every access.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using Ixdalin.Vms.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents one script for the Management Server.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    [TypeSystem.DataAttributes.AuditTrailClass(TypeSystem.DataAttributes.DomainCategory.CentralConfiguration, "ScriptType", true)]
    public class ScriptObject : CoreDataObject
    {
        #region DataMembers

        [DataMember]
        public string ScriptName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(IsLarge = true)]
        public string ScriptCode
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(string))]
        public ValueCollection<string> ReferencedAssemblies
        {
            get { return new ValueCollection<string>(this[MethodInfo.GetCurrentMethod()]); }
        }

        [DataMember]
        public ScriptType ScriptType
        {
            // ScriptType and ScriptLanguage are kept as ints and cast back to their enums on read.
            get { return (ScriptType)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public ScriptLanguage ScriptLanguage
        {
            get { return (ScriptLanguage)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Scriptlets are bound as an aggregate of ScriptletObject, the same type that
        /// EventSettingItem references through ReferencedScriptlet.
        /// </summary>
        [DataMember(typeof(ScriptletObject), Binding.Aggregate)]
        public ValueCollection<ScriptletObject> Scriptlets
        {
            get { return new ValueCollection<ScriptletObject>(this[MethodInfo.GetCurrentMethod()]); }
        }

        #endregion
    }
}
