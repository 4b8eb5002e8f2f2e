using System;
using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// One trap filter rule made of an OID pattern and a value pattern, with an optional display
    /// alias and a copy of the original defaults.
    /// </summary>
    [DataClass(typeof(SnmpTrapFilterSettingsPackage))]
    public class SnmpTrapFilterSettingDataObject : CoreDataObject
    {
        /// <summary>
        /// can't set default behavior as list, TypeManger.CreateInstance does not seem to support
        /// ctor with parameters
        /// </summary>
        public SnmpTrapFilterSettingDataObject()
        {
            AliasDisplayName = "";

            this.Value = "";
            this.OID = "";
        }

        public SnmpTrapFilterSettingDataObject(string Name, string OID, string Value, bool RememberDefaults)
        {
            AliasDisplayName = Name;
            this.OID = OID;
            this.Value = Value;

            //a defaults object will not take other defaults...

            if (RememberDefaults)
            {
                // The defaults copy is built with RememberDefaults false, so it never holds
                // defaults of its own and the chain stops after one level.
                this.OriginalDefaults = new SnmpTrapFilterSettingDataObject(Name, OID, Value, false);
            }
        }

        public SnmpTrapFilterSettingDataObject(string OID, string Value)
        {
            // new Guid() is the all-zero Guid, so every object made by this constructor gets the
            // same alias.
            this.AliasDisplayName = (new Guid()).ToString();

            this.OID = OID;
            this.Value = Value;
        }

        public SnmpTrapFilterSettingDataObject Myself
        {
            get { return this; }
        }

        [DataMember(typeof(SnmpTrapFilterSettingDataObject), Binding.Aggregate)]
        public SnmpTrapFilterSettingDataObject OriginalDefaults
        {
            get { return (SnmpTrapFilterSettingDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// This name is used to overwrite the sentence, displayed in the viewer.
        /// In case this is empty, the original sentence for the OID is displayed in viewer
        /// </summary>
        public string AliasDisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        [DataMember()]
        public string OID
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember()]
        public string Value
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// since DataObject is not persistent, keep a resource copy of defaults
        /// </summary>
        public class Defaults
        {
            public Defaults()
            {
            }
        }
    }
}
