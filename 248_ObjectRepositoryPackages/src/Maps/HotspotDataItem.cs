/*
 * Describes one hotspot on a map: its position, size, rotation, color, visibility and the
 * repository object it links to. Every data member reads and writes its value through the base
 * class indexer, keyed by the MethodInfo of the running accessor, and casts the stored value back
 * to its declared type. A hotspot reaches its map through its owner, and IHotspot exposes it as a
 * pair of instance ids plus the linked object.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Maps
{
    [DataClass(typeof(MapPackage))]
    public class HotspotDataItem : CoreDataItem, IHotspot
    {
        [DataMember]
        public double X { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Y { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public bool Placed { get { return (bool)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// Yields InstanceId.Empty when nothing is linked, so callers can compare against Empty
        /// instead of testing the linked object for null.
        /// </summary>
        public InstanceId LinkedObjectId => LinkedObject != null ? new InstanceId(LinkedObject.DataObjectId, LinkedObject.ServerId) : InstanceId.Empty;

        [DataMember]
        public bool Visible { get { return (bool)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Width { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public double Height { get { return (double)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        public InstanceId InstanceId => new InstanceId(Id, ServerId);

        object IHotspot.LinkedObject => LinkedObject;

        [DataMember(Binding.Aggregate)]
        public DataObject LinkedObject { get { return (DataObject)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// This is a hard cast: an owner of any other type throws InvalidCastException, while a
        /// null owner gives null.
        /// </summary>
        public MapDataObject Map => (MapDataObject)Owner;

        [DataMember]
        public ResourceDataObject Resource { get { return (ResourceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public short Angle { get { return (short)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// Color is stored wrapped in a ValueAccessor and read back by asking that accessor for a
        /// Color, while the other members store their values directly.
        /// </summary>
        [DataMember(typeof(Color))]
        public Color Color { get { return (Color)this[MethodInfo.GetCurrentMethod()].GetValue(typeof(Color)); } set { this[MethodInfo.GetCurrentMethod()] = new ValueAccessor(value); } }
    }
}
