/*
 * Defines the repository data classes for feature support, all registered under
 * FeatureSupportPackage. FeaturePair holds a string Key. Its subclasses add a Value, a long in
 * NumerableFeaturePair and a bool in BooleanFeaturePair, so one list can mix numeric and on/off
 * entries. OfflineFeatureInfoDataObject exposes such a list through Info, which
 * FeatureSupportPackage.Install fills with three numeric and five boolean pairs. Every property
 * reads and writes through the base indexer, keyed by the accessor's own MethodInfo.
 */
namespace ObjectRepository.Packages.FeatureSupport
{
    using System.Reflection;
    using ObjectRepository.TypeSystem;

    [DataClass( typeof( FeatureSupportPackage ) )]
    public class DateReminderDataObject : ObjectRepository.DataObject
    {
        #region Attributes
        [DataMember]
        public long Birthday
        {
            // The cast unboxes directly, so the stored object must be a boxed long; a boxed int
            // would throw InvalidCastException.
            get { return (long) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public long DaysSeen
        {
            get { return (long) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }
        #endregion
    }

    [DataClass( typeof( FeatureSupportPackage ) )]
    public class FeaturePair : ObjectRepository.DataObject
    {
        #region Attributes
        [DataMember( Binding.Composite )]
        public string Key
        {
            get { return (string) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }
        #endregion
    }

    [DataClass( typeof( FeatureSupportPackage ) )]
    public class NumerableFeaturePair : FeaturePair
    {
        #region Attributes
        [DataMember( Binding.Composite )]
        public long Value
        {
            get { return (long) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }
        #endregion
    }

    [DataClass( typeof( FeatureSupportPackage ) )]
    public class BooleanFeaturePair : FeaturePair
    {
        #region Attributes
        [DataMember( Binding.Composite )]
        public bool Value
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }
        #endregion
    }

    [DataClass( typeof( FeatureSupportPackage ) )]
    public class OfflineFeatureInfoDataObject : ObjectRepository.DataObject
    {
        #region Attributes
        [DataMember( typeof( FeaturePair ) )]
        public IValueList Info
        {
            // There is no setter, so callers change the list's contents, as Install does with Add.
            // The getter casts to the concrete ValueList and hands it out as IValueList.
            get { return (ObjectRepository.ValueList) this[ MethodInfo.GetCurrentMethod() ]; }
        }
        #endregion
    }
}
