/*
 * Orders DataObjects, or LogicalTreeNodes linked to one, by a string key: the names of the
 * object's type chain, base type first, followed by its display name. Format strings are cached
 * per object in a static table. Formatted keys are cached per comparer only between StartCaching
 * and CleanupCache; outside that window each Compare rebuilds both keys.
 */
using System;
using System.Collections;
using System.Text;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Trees;

namespace ObjectRepository.Packages
{
    public class HierarchyComparer : ICacheableComparer
    {
        private bool doCaching;
        private readonly Hashtable keyNameMap = new Hashtable();
        /// <summary>
        /// Shared by all comparers, and entries are never removed.
        /// </summary>
        private static readonly Hashtable keyMap = new Hashtable();

        private static DataObject EvaluateAsDataObject(object n)
        {
            var dataObject = (DataObject) n;   
            if (n is LogicalTreeNode)
            {
                dataObject = ((LogicalTreeNode)n).LinkedObject as DataObject;
            }

            if (dataObject == null)
            {
                dataObject = (DataObject)n;   
            }
            
            return dataObject;
        }

        private string CalculateCompareCriteria(object objectToCompare)
        {
            DataObject dataObject = EvaluateAsDataObject(objectToCompare);

            var criteria = (string) keyMap[dataObject];

            // if criteria not in cache, calculate by name of type.
            // e.g. CameraDataObject -> "DataObjectCameraDataObject"
            if (criteria == null)
            {
                // The "{0}" placeholder takes the display name, so objects of the same type sort
                // by name, and objects without a name sort before named ones of that type.
                criteria = GetTypeHierachyAsString(dataObject.GetType()) + "{0}";
                keyMap.Add(dataObject, criteria);
            }

            if (doCaching)
            {
                var name = (string) keyNameMap[dataObject];

                if (name == null)
                {
                    // Computed once per caching session, so a rename during the session is not
                    // seen until StartCaching or CleanupCache clears the table.
                    name = string.Format(criteria, dataObject is INamedObject ? ((INamedObject)dataObject).DisplayName : string.Empty);
                    keyNameMap.Add(dataObject, name);
                }
                return name;
            }
            else
            {
                return string.Format(criteria, dataObject is INamedObject ? ((INamedObject)dataObject).DisplayName : string.Empty);
            }
        }

        public int Compare(object x, object y)
        {
            // Uses string.CompareTo, so keys compare by the current culture rather than ordinally.
            return CalculateCompareCriteria(x).CompareTo(CalculateCompareCriteria(y));
        }

        private static string GetTypeHierachyAsString(Type type)
        {
            var list = new ArrayList();

            // Stops before System.Object, so object never appears in the key.
            while (type.BaseType != null)
            {
                list.Add(type);
                type = type.BaseType;
            }

            // lets use a stringbuilder to have a more efficient string concat
            var builder = new StringBuilder();
            
            // concat string from base types to derived types
            for(int i = list.Count - 1; i >= 0; i--)
            {
                builder.Append(((Type)list[i]).Name);
            }

            return builder.ToString();
        }

        #region ICacheableComparer Members

        public void StartCaching()
        {
            keyNameMap.Clear();
            doCaching = true;
        }

        public void CleanupCache()
        {
            keyNameMap.Clear();
            doCaching = false;
        }

        #endregion
    }
}
