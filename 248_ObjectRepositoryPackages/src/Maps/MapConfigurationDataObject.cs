/*
 * Holds the map settings, which InstanceLimit restricts to a single instance; MapPackage creates
 * that instance on install or on upgrade, and its values live behind the base class indexer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Maps
{
    [DataClass(typeof (MapPackage), SecurityCheck = Secured.None), InstanceLimit(1)]
    public class MapConfigurationDataObject : DataObject, IMapConfiguration
    {
        [DataMember]
        public string MapProviderId { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }
        /// <summary>
        /// True for any non-empty provider id; the version 4 upgrade sets the id to null, which
        /// turns this off.
        /// </summary>
        public bool IsUsageOfOnlineMapsEnabled => !string.IsNullOrEmpty(MapProviderId);

        [DataMember]
        public string MapProviderApiKey { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember(IsObsolete = true)]
        internal bool IsGeoMapEnabled { get { return (bool)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }
    }
}
