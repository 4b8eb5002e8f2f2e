using System;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// Event state prioritization when event state hotspots are displayed on maps
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventStateOnMapDataObject : DataObject
    {
        #region Constants

        /// <summary>
        /// Priority must lie between 1 and 99 inclusive; 0 and 100 are both rejected.
        /// </summary>
        private const int PRIORITY_UPPER_BOUNDARY = 99;

        private const int PRIORITY_LOWER_BOUNDARY = 1;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the priority of the event state.
        /// </summary>
        [DataMember]
        [Unique]
        public int Priority
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                // The check runs before storing, so an out-of-range value leaves the previous
                // priority in place.
                if (value < PRIORITY_LOWER_BOUNDARY || value > PRIORITY_UPPER_BOUNDARY)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        [DataMember()]
        public int ColorArgb
        {
            get
            {
                // The stored value is unboxed directly to int, so the getter depends on the store
                // holding an int for this member.
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates blinking on the Map
        /// </summary>
        [DataMember()]
        public bool Blinking
        {
            get
            {
                return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        #endregion
    }
}
