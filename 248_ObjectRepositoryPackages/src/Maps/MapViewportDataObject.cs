/*
 * Stores a map viewport as a geographic center, a cartesian width and an altitude. The constructor
 * gives new instances a default center and a width of one, while altitude is left unset. The
 * version 4 upgrade in MapPackage removes every stored instance.
 */
using System.Device.Location;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Maps
{
    [DataClass(typeof (MapPackage))]
    public class MapViewportDataObject : CoreDataObject, IMapViewport, IDisplayable
    {
        /// <summary>
        /// GeoCoordinate takes latitude first, so this is latitude 32 and longitude 15.
        /// </summary>
        private static readonly GeoCoordinate DefaultCenter = new GeoCoordinate(32d, 15d);
        private static readonly double DefaultCartesianWidth = 1d;

        public MapViewportDataObject()
        {
            Center = DefaultCenter;
            CartesianWidth = DefaultCartesianWidth;
        }

        [DataMember]
        public GeoCoordinate Center { get { return (GeoCoordinate)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double CartesianWidth { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Altitude { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        InstanceId IDisplayable.InstanceId => new InstanceId(Id, ServerId);
    }
}
