/*
 * Describes a map: its background resources, the hotspots it owns, how large hotspots are drawn
 * and whether their names show, a saved view rectangle and a description. Hotspots are bound as a
 * composite collection, and the IMap and IDisplayable members expose the same data through
 * interfaces, copying the hotspot list and narrowing the resource type on the way.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Maps
{
    [DataClass(typeof(MapPackage))]
    public class MapDataObject : CoreDataObject, IResourceOwner, IMap, IDisplayable
    {
        public MapDataObject()
        {
            // Hotspot names start visible on a new map; no other member is set here.
            ShowHotspotNames = true;
        }

        [DataMember]
        public float HotspotSize { get { return (float)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public bool ShowHotspotNames { get { return (bool)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public float ViewRectLeft { get { return (float)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public float ViewRectRight { get { return (float)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public float ViewRectTop { get { return (float)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public float ViewRectBottom { get { return (float)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        /// <summary>
        /// Each read builds a new ValueCollection over the stored value and passes this map along
        /// with it.
        /// </summary>
        [DataMember(typeof(HotspotDataItem), Binding.Composite)]
        public ValueCollection<HotspotDataItem> Hotspots => new ValueCollection<HotspotDataItem>(this[MethodInfo.GetCurrentMethod()], this);

        /// <summary>
        /// The as cast gives null, rather than throwing, when the resource does not implement
        /// IMapResource.
        /// </summary>
        IMapResource IMap.Resource => Resource as IMapResource;

        public IImageMapResource ImageResource => ResourceBmp;

        [DataMember]
        public ResourceDataObject Resource { get { return (ResourceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public ImageMapResourceDataObject ResourceBmp { get { return (ImageMapResourceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        [DataMember]
        public string Description { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

        public bool HasViewRect()
        {
            // Four zero edges mean no view rect was saved; any single non-zero edge counts, so
            // left 0, right 10, top 0, bottom 0 returns true.
            return ViewRectLeft != 0f || ViewRectRight != 0f || ViewRectBottom != 0f || ViewRectTop != 0f;
        }

        InstanceId IDisplayable.InstanceId => new InstanceId(Id, ServerId);

        /// <summary>
        /// Copies the hotspots into a new list on every call, so the returned collection is a
        /// snapshot that later changes to Hotspots do not reach.
        /// </summary>
        IReadOnlyCollection<IHotspot> IMap.Hotspots => new ReadOnlyCollection<IHotspot>(new List<IHotspot>(Hotspots));
    }
}
