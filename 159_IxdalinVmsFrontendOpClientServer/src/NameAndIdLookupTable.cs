/*
 * Holds items under a case-insensitive name and an optional Guid, with one lock guarding both
 * dictionaries so they never disagree while several threads look up or change the table. Items
 * added without an id can only be found by name. Find methods return null on a miss, while Get
 * methods throw.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Items found by name (case-insensitive) and, once known, by id. Find* give null when
    /// nothing matches, Get* throw.
    /// </summary>
    public class NameAndIdLookupTable<T> where T : class
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, T> byName = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Guid, T> byId = new Dictionary<Guid, T>();

        public IList<T> Values
        {
            // A copy taken under the lock, so callers can enumerate it while others change the
            // table.
            get { lock (sync) { return byName.Values.ToList(); } }
        }

        public void Add(T item, string name, Guid? id)
        {
            lock (sync)
            {
                // A name that is already present, ignoring case ("Cam1" and "CAM1"), makes Add
                // throw before byId is touched; a repeated id, by contrast, overwrites the earlier
                // item.
                byName.Add(name, item);
                if (id.HasValue)
                {
                    byId[id.Value] = item;
                }
            }
        }

        public void Remove(T item)
        {
            lock (sync)
            {
                // Keys are collected into a list first, because removing entries while enumerating
                // the dictionary would throw. Items are matched by reference, so every name and id
                // pointing to this item is removed.
                foreach (var key in byName.Where(p => p.Value == item).Select(p => p.Key).ToList())
                {
                    byName.Remove(key);
                }

                foreach (var key in byId.Where(p => p.Value == item).Select(p => p.Key).ToList())
                {
                    byId.Remove(key);
                }
            }
        }

        public T FindByName(string name)
        {
            T item;
            // A null name returns null instead of reaching the dictionary, which would throw on a
            // null key.
            lock (sync) { return name != null && byName.TryGetValue(name, out item) ? item : null; }
        }

        public T FindById(Guid id)
        {
            T item;
            lock (sync) { return byId.TryGetValue(id, out item) ? item : null; }
        }

        public T GetByName(string name)
        {
            // Also throws KeyNotFoundException for a null name, because FindByName maps it to
            // null.
            var item = FindByName(name);
            if (item == null)
            {
                throw new KeyNotFoundException("No entry named " + name);
            }

            return item;
        }

        public T GetById(Guid id)
        {
            var item = FindById(id);
            if (item == null)
            {
                throw new KeyNotFoundException("No entry with id " + id);
            }

            return item;
        }
    }
}
