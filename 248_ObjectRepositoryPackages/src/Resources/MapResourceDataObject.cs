/*
 * Map resource, imported from dwf, pdf, jpg or png files, that implements the map resource
 * interface of the device API. Besides the members kept by ResourceDataObject it persists two
 * corner points, UpperLeft and LowerRight, each written wrapped in a ValueAccessor and unwrapped
 * with GetValue(typeof(PointF)) on read. Its instance identity is built from the object's Id and
 * ServerId on every access.
 */
using ObjectRepository.TypeSystem;
using System;
using System.Drawing;
using System.Reflection;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class MapResourceDataObject : ResourceDataObject, Ixdalin.Cctv.DeviceApi.IMapResource
    {
        #region Construction

        // private standard constructor needed by framework 
        private MapResourceDataObject()
            : base()
        {
        }


        public MapResourceDataObject(string filename,
                                            byte[] data,
                                            DateTime fileCreationTimeUtc,
                                            BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
            // Only the file-based constructor seeds both corners with (0,0); an object created
            // through the private framework constructor gets its corners from stored values.
            UpperLeft = new PointF(0, 0);
            LowerRight = new PointF(0, 0);
        }

        #endregion


        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                return "*.dwf;*.pdf;*.jpg;*.png"; // the order is indicating the priority of use
            }
        }

        #endregion

        #region IMapResource interface

        public Ixdalin.Utilities.InstanceId InstanceId
        {
            get { return new Ixdalin.Utilities.InstanceId(this.Id, this.ServerId); }
        }

        [DataMember(typeof(PointF))]
        public PointF UpperLeft
        {
            // The getter casts the unwrapped value, so the type given in
            // DataMember(typeof(PointF)) and the type passed to GetValue must stay the same.
            get { return (PointF)this[MethodBase.GetCurrentMethod()].GetValue(typeof(PointF)); }
            set { this[MethodBase.GetCurrentMethod()] = new ValueAccessor(value); }
        }

        [DataMember(typeof(PointF))]
        public PointF LowerRight
        {
            get { return (PointF)this[MethodBase.GetCurrentMethod()].GetValue(typeof(PointF)); }
            set { this[MethodBase.GetCurrentMethod()] = new ValueAccessor(value); }
        }

        #endregion

        #region Internal data members

        [DataMember(typeof(bool), IsObsolete = true)]
        internal bool IsMigrated
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
