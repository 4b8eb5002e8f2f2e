/*
 * Defines the stored record for one monitor layout: its unique name, display name, alarm and
 * control flags, layout text and a preview image. Every property reads and writes through the
 * inherited DataObject indexer, keyed by the running accessor's MethodBase, and the image is
 * turned into bytes before storage and back into a Bitmap on read.
 */
namespace ObjectRepository.Packages.MonitorLayout
{
    using System.Drawing;
    using System.Reflection;
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(MonitorLayoutPackage))]
    public class MonitorLayoutDataObject : DataObject
    {
        #region Internal Constructors

        internal MonitorLayoutDataObject()
        {
        }

        #endregion Internal Constructors

        #region Public Constructors

        /// <summary>
        /// Fills every data member except Image, which stays unset until it is assigned separately;
        /// the two flags come first, in the order alarm then control.
        /// </summary>
        public MonitorLayoutDataObject(bool isAlarmCapable, bool isControlCapable, string displayName, string layoutName, string layout)
        {
            AlarmLayout = isAlarmCapable;
            ControlLayout = isControlCapable;
            DisplayName = displayName;
            Name = layoutName;
            Layout = layout;
        }

        #endregion Public Constructors

        #region Public Properties

        [DataMember]
        [Unique]
        public string Name
        {
            // MethodBase.GetCurrentMethod yields this accessor itself, which the inherited indexer
            // receives as the key for the stored value.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(CaseInsensitive = true)]
        public string DisplayName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AlarmLayout
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool ControlLayout
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Shows the layout by its unique Name, not by its DisplayName.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion Public Methods

        #region Public Properties

        [DataMember]
        public Bitmap Image
        {
            // The stored value is the byte array produced by ValueAccessor.Serialize, so it is
            // cast to byte[] and deserialized before being cast to Bitmap.
            get { return (Bitmap)ValueAccessor.DeSerialize((byte[])this[MethodBase.GetCurrentMethod()]); }
            set { this[MethodBase.GetCurrentMethod()] = ValueAccessor.Serialize(value); }
        }

        [DataMember]
        public string Layout
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
        #endregion Public Properties
    }
}
