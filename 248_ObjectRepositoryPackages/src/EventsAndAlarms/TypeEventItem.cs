using System;
using Ixdalin.Utilities;
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;


namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents a reference of a Type to an EventType
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class TypeEventItem : CoreDataItem
    {
        #region DataMembers

        [DataMember]
        public EventTypeDataObject Event
        {
            get { return (EventTypeDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DeviceTypeName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DataObjectTypeName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
        
        #region IInterface

        /// <summary>
        /// Gets the qualified name of the type.
        /// This is the type name plus the assembly name, but without Version, PublicKey and Culture information.
        /// These information are excluded for the following reason.
        /// Typically, client and server have not the same version and as consequence not the same PublicKey and Culture information.
        /// </summary>
        /// <param name="type">The type.</param>
        public static string GetQualifiedName(Type type)
        {
            string typeAssemblyQualifiedName = type.AssemblyQualifiedName;

             // Exclude Version, Public Key and Culture information
             // Details: type.AssemblyQualifiedName (typeAssemblyQualifiedName) example would provide the following:
             // Ixdalin.Vms.Core.MonitorLegacyContentCollection, Ixdalin.Vms.Core.VideoSDK, Version=1.1.0.321, Culture=neutral, PublicKeyToken=null
             // The interesting part is 'Ixdalin.Vms.Core.MonitorLegacyContentCollection, Ixdalin.Vms.Core.VideoSDK'
            int firstComma = typeAssemblyQualifiedName.IndexOf(",");
            // Search starts past the first comma, i.e. after the type name, so the cut falls after
            // the assembly simple name.
            int secondComma = typeAssemblyQualifiedName.IndexOf(",", firstComma + 1);
            return typeAssemblyQualifiedName.Substring(0, secondComma);
        }

        #endregion        
    }
}
