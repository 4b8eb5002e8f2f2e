/*
 * Declares a data object type tied to the event and alarm package through its class attribute,
 * with no state or behavior of its own beyond the core base class.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class TestDevice : CoreDataObject
    {
        #region General Methods

        #region Construction

        #region Construction

        /// <summary>
        /// Passes the display name straight to the base constructor and does nothing else.
        /// </summary>
        public TestDevice(String displayName) : base(displayName)
        {
         
        }
        #endregion



        #endregion

        #endregion
    }
}
