/*
 * Places an image resource on the globe using latitude, longitude, azimuth, altitude and a width
 * and height in meters, with a flag for showing it on all levels. ImageData reads the raw bytes
 * straight from the resource. The version 4 upgrade in MapPackage removes every stored instance.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Maps
{
    [DataClass(typeof (MapPackage), SecurityCheck = Secured.None)]
    public class SubMapDataObject : DataObject, ISubMap, IResourceOwner
    {
        [DataMember(Binding.Aggregate)]
        public ResourceDataObject Resource { get { return (ResourceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Latitude { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Longitude { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// Azimuth, height, width and altitude are plain doubles with no range checks in this
        /// class.
        /// </summary>
        [DataMember]
        public double Azimuth { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double HeightInMeters { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double WidthInMeters { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Altitude { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public bool IsVisibleOnAllLevels { get { return (bool)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// Reads Resource on each call with no null check, so a sub-map without a resource throws
        /// NullReferenceException here.
        /// </summary>
        public byte[] ImageData => Resource.Data;

    }
}
