/*
 * Holds one event state, identified by an EventKey, together with the list of event objects chosen
 * for it and an operator for combining them. Objects are added by id with duplicates ignored,
 * removed by id, and sorted by display name. They can be read lazily through GetObjects or as the
 * live list from GetList. Equality and hashing rest on the key alone, so the object list and the
 * operator play no part in whether two conditions are equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Represents one objectstate inside a condition
    /// </summary>
    class CompoundEventCondition
    {
        private readonly EventKey key;
        private ObjectOperator objectOp;

        private readonly List<CompoundEventObject> objects = new List<CompoundEventObject>();

        public CompoundEventCondition(EventKey key)
        {

            this.key = key;
        }

        public CompoundEventCondition(EventKey key, ObjectOperator op)
        {
            this.key = key;
            objectOp = op;
        }

        public CompoundEventCondition(string stateName, string stateValue, string statePath, Type deviceType)
            : this(new EventKey(stateName, stateValue, statePath, deviceType))
        {
        }


        public CompoundEventCondition(string stateName, string stateValue, string statePath, Type deviceType, ObjectOperator op)
            : this(new EventKey(stateName, stateValue, statePath, deviceType), op)
        {
        }

        public bool IsEmpty()
        {
            return objects.Count == 0;
        }

        public EventKey Key
        {
            get { return key; }
        }

        public string StateName
        {
            get { return key.StateName; }
        }

        public string StateValue
        {
            get { return key.StateValue; }
        }

        public string StatePath
        {
            get { return key.StatePath; }
        }

        public ObjectOperator ObjectOp
        {
            get { return objectOp; }
            set { objectOp = value; }
        }

        public int Count
        {
            get { return objects.Count; }
        }

        /// <summary>
        /// Enumerates the live list lazily, so adding or removing objects while a caller is still
        /// enumerating makes the list enumerator throw.
        /// </summary>
        public IEnumerable<CompoundEventObject> GetObjects()
        {
            foreach (var o in objects)
            {
                yield return o;
            }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so changes made through it bypass
        /// the duplicate-id check in AddEventObject.
        /// </summary>
        public IList GetList()
        {
            return objects;
        }
         
        public void SortObjectList()
        {
            objects.Sort(CompoundEventObject.CompareByDisplayname);
        }

         
        public void AddEventObject(Guid id, Type dataObjectType, string displayName)
        {
            // A linear scan by id means a repeated id leaves the list unchanged, so each id
            // appears once when objects come only through this method.
            for (int i = 0; i < objects.Count; i++)
            {
                var co = objects[i];
                if (co.Id.Equals(id))
                {
                    return;
                }
            }

            objects.Add(new CompoundEventObject(id, dataObjectType, displayName));
        }

         
        public void RemoveEventObject(Guid id)
        {
            // Removes by id; an id that is not in the list leaves it unchanged.
            for (int i = 0; i < objects.Count; i++)
            {
                var co = objects[i];
                if (co.Id.Equals(id))
                {
                    objects.Remove(co);
                }
            }
        }

        public static int CompareByEvent(CompoundEventCondition a, CompoundEventCondition b)
        {
            // Orders by state path using ordinal comparison; a null condition counts as a null
            // path, which sorts before any non-null path.
            return string.CompareOrdinal(a != null ? a.StatePath : null, b != null ? b.StatePath : null);
        }

        protected bool Equals(CompoundEventCondition other)
        {
            return key.Equals(other.key);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CompoundEventCondition)obj);
        }

        public override int GetHashCode()
        {
            return key.GetHashCode();
        }
    }
}
