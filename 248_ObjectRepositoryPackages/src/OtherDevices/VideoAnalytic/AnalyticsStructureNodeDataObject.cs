/*
 * A single-instance node that holds the video analytic connectors as a composite collection, plus
 * an internal TRS collection marked obsolete; each getter wraps the stored value in a new
 * ValueCollection owned by this node.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class AnalyticsStructureNodeDataObject : DataObject
    {
        [DataMember(typeof(VideoAnalyticConnectorDataObject), Binding.Composite)]
        public ValueCollection<VideoAnalyticConnectorDataObject> AnalyticsNodes
        {
            get
            {
                return new ValueCollection<VideoAnalyticConnectorDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }

        /// <summary>
        /// Internal and obsolete, so only code in this assembly can reach it.
        /// </summary>
        [DataMember(typeof(TrsDataObject), Binding.Composite, IsObsolete = true)]
        internal ValueCollection<TrsDataObject> TrsNodes
        {
            get
            {
                return new ValueCollection<TrsDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }
    }
}
