/*
 * Lets dictionaries treat two event setting items as the same key when their six setting values
 * match, regardless of object identity. EventSettingItemFactory uses this to hand out one shared
 * instance per distinct setting combination.
 */
using System.Collections.Generic;

namespace ObjectRepository.Packages.EventsAndAlarms.FlyWeightFactory
{
    public class EventSettingEqualityProvider<T> : IEqualityComparer<T> where T : IEventSettingItem
    {
        #region IEqualityComparer<IEventSetting> Members

        /// <summary>
        /// Each member is compared with the != operator of its declared type, and the first
        /// mismatch returns false. A null x or y throws NullReferenceException.
        /// </summary>
        public bool Equals(T x, T y)
        {
            if (x.AlarmSchedule != y.AlarmSchedule)
            {
                return false;
            }

            if (x.LogSchedule != y.LogSchedule)
            {
                return false;
            }

            if (x.MinimumEventTime != y.MinimumEventTime)
            {
                return false;
            }

            if (x.ReferencedScriptlet != y.ReferencedScriptlet)
            {
                return false;
            }

            if (x.ScriptInfo != y.ScriptInfo)
            {
                return false;
            }

            if (x.ScriptSchedule != y.ScriptSchedule)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps null to the hash of the text "null", so a missing reference still adds a fixed
        /// value to the combined hash.
        /// </summary>
        internal static int GetHasCode(object obj)
        {
            if (obj != null)
            {
                return obj.GetHashCode();
            }

            return "null".GetHashCode();
        }

        /// <summary>
        /// XOR-combines the six member hashes. Two members that yield the same hash cancel each
        /// other, since h ^ h is 0; two null schedules, for example, add nothing.
        /// </summary>
        public int GetHashCode(T obj)
        {
            int hashCode = 0;

            hashCode ^= GetHasCode(obj.AlarmSchedule);
            hashCode ^= GetHasCode(obj.LogSchedule);
            hashCode ^= GetHasCode(obj.MinimumEventTime);
            hashCode ^= GetHasCode(obj.ReferencedScriptlet);
            hashCode ^= GetHasCode(obj.ScriptInfo);
            hashCode ^= GetHasCode(obj.ScriptSchedule);

            return hashCode;
        }

        #endregion
    }
}
