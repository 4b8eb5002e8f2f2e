/*
 * Declares an AlarmSettingItem subtype whose constructor can be called only inside the assembly.
 * It inherits every stored member but hides Id with a version that returns ObjectId.Null.
 */
using System;
using System.Linq;
using ObjectRepository.Types;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(EventAndAlarmPackage))]
    internal class DefaultAlarmSettingItem : AlarmSettingItem
    {
        internal DefaultAlarmSettingItem()
        {
        }

        [Obsolete("Bugfix for #26877 is strongly recommended: Either do NOT inherit from DataObject OR make this class a real persistant class. Lots of bugs and weird behavior like #38306 will be solved.")]
        public new ObjectId Id
        {
            get { return ObjectId.Null; }
        }
    }
}
