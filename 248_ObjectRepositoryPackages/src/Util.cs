using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixdalin.Net;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Res = ObjectRepository.Packages.Resources.Resources;

namespace ObjectRepository.Packages
{
  /// <summary>
  /// Static helpers for walking object trees through properties marked with ChildAttribute, and for
  /// checking whether objects can be deleted.
  /// </summary>
  public class Util
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof (Util));
    /// <summary>
    /// A cache of types found to have no readable child properties, so that reflection is skipped
    /// for them on later calls. It is a plain HashSet with no locking.
    /// </summary>
    private static readonly ISet<Type> TypesWithNoChildren = new HashSet<Type>();

    private Util()
    {
    }

    public static IList ExtractChildren(object parent)
    {
      return ExtractChildrenImp(parent, new NamedObjectComparer(), true, null);
    }

    public static ArrayList ExtractChildren(object parent, ICacheableComparer sorter)
    {
      return ExtractChildrenImp(parent, sorter, true, null);
    }

    public static ArrayList ExtractChildren(object parent, IComparer comparer, bool sorted)
    {
      return ExtractChildrenImp(parent, comparer, sorted, null);
    }

    public static ArrayList ExtractChildren(object parent, IComparer comparer, bool sorted, IEnumerable<Type> filteredTypes)
    {
      return ExtractChildrenImp(parent, comparer, sorted, filteredTypes);
    }

    /// <summary>
    /// The comparer is only required when sorting. It is checked before the parent, so a call with
    /// both missing reports the comparer.
    /// </summary>
    private static ArrayList ExtractChildrenImp(object parent, IComparer comparer, bool sorted, IEnumerable<Type> filteredTypes)
    {
      if (sorted && comparer == null)
      {
        throw new ArgumentNullException("comparer");
      }

      if (parent == null)
      {
        throw new ArgumentNullException("parent");
      }

      ArrayList children = new ArrayList();
      Type parentType = parent.GetType();

      if (TypesWithNoChildren.Contains(parentType))
      {
        return children;
      }

      // we have to retrieve the properties ordered by their ChildAttribute.Order since PropertyInfosimplement their GetCustomAttributes in reverse order --;
      var props = (parentType.GetProperties().
            Where(prop => prop.IsDefined(typeof(ChildAttribute)))).OrderBy(prop => prop.GetCustomAttribute<ChildAttribute>().Order);

      // This is set by the mere presence of a readable child property, even if its value is null.
      // Only types with no such property at all get cached.
      bool hasChildren = false;
      foreach (PropertyInfo prop in props)
      {
        MethodInfo method = prop.GetGetMethod();

        if (method == null)
        {
          continue;
        }

        hasChildren = true;

        object value = method.Invoke(parent, null);

        if (value == null)
        {
          continue;
        }

        IEnumerable enumerable = value as IEnumerable;

        if (enumerable != null)
        {
          // Type filtering and sorting are applied per property, and only on this path. The
          // unsorted branch adds the visible elements of a collection in their original order,
          // and single values are filtered as well.
          if (sorted)
          {
            ArrayList tmp = new ArrayList();

            foreach (object tmpValue in enumerable)
            {
              if (IsVisible(tmpValue, filteredTypes))
              {
                tmp.Add(tmpValue);
              }
            }
            CachedSort(tmp, comparer);
            children.AddRange(tmp);
          }
          else
          {
            foreach (object tmpValue in enumerable)
            {
              if (IsVisible(tmpValue, filteredTypes))
              {
                children.Add(tmpValue);
              }
            }
          }
        }
        else
        {
          if (IsVisible(value, filteredTypes))
          {
            children.Add(value);
          }
        }
      }

      if (!hasChildren)
      {
        TypesWithNoChildren.Add(parentType);
      }

      return children;
    }

    /// <summary>
    /// Caching comparers are told to start and clean up around the sort. The finally block makes
    /// sure the cache is released even if a comparison throws.
    /// </summary>
    private static void CachedSort(ArrayList list, IComparer comparer)
    {
      ICacheableComparer cacheableComparer = comparer as ICacheableComparer;

      try
      {
        if (cacheableComparer != null)
        {
          cacheableComparer.StartCaching();
        }
        // WARNING: ArrayList.Sort() is not guaranteed to be stable,
        // meaning that objects around which the comparer cannot decide
        // a sort order may be re-arranged from call to call.
        //
        // The solution is to make sure that the comparer provides a stable sort order.
        // E.g. if the objects within Group Monitors are re-arranged, then check
        // that the display name is still part of the sort routine.
        list.Sort(comparer);
      }
      finally
      {
        if (cacheableComparer != null)
        {
          cacheableComparer.CleanupCache();
        }
      }
    }

    /// <summary>
    /// Filtered types are excluded, not included. An item is hidden if it is an instance of any
    /// listed type, subclasses included.
    /// </summary>
    private static bool IsVisible(object item, IEnumerable<Type> filteredTypes)
    {
      if(filteredTypes == null)
      {
        return true;
      }

      return !filteredTypes.Any(t => t.IsInstanceOfType(item));
    }

    /// <summary>
    /// Determines if the specified object can be deleted.
    /// 
    /// An object can be deleted if it is not referred in any way or if
    /// all objects referring to this object belong to the object's associations.
    /// </summary>
    public static bool CanDelete(ObjectBroker broker, DataObject o)
    {
      System.Collections.ICollection references = broker.GetReferences(o);

      // Any referring object that is not a Composite, or whose owner chain does not reach o,
      // blocks deletion. An object with no references can always be deleted.
      foreach (DataObject reference in references)
      {
        // every referring object must belong to the object itself
        if (!(reference is Composite) ||
            !BelongsToOwner(reference as Composite, o))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Walks up the Owner chain until it finds owner or reaches an owner that is not a Composite.
    /// </summary>
    private static bool BelongsToOwner(Composite reference, DataObject owner)
    {
      if (reference.Owner == owner)
      {
        return true;
      }

      if (reference.Owner is Composite)
      {
        return BelongsToOwner(reference.Owner as Composite, owner);
      }

      return false;
    }

    /// <summary>
    /// Extracts the linked object from a tree item.
    /// </summary>
    /// <param name="tag">The tag.</param>
    public static object ExtractLinkedObject(ITreeNode tag)
    {
      // Tag is supposed to be an object which is in the broker
      // Otherwise the logical item is not defined (f.ex. root)
      if (tag.LinkedObject == null)
      {
        throw new ArgumentException("Could not extract linked object!!");
      }

      return tag.LinkedObject;
    }

    public static string GetCaption(object tag)
    {
      if (tag is FavoritesTreeNode)
      {
        return ((FavoritesTreeNode)tag).GetDisplayName();
      }

      if (tag is INamedObject)
      {
        return ((INamedObject)tag).DisplayName;
      }

      return null;
    }

    /// <summary>
    /// A folder tree item is defined by the fact, that the linked object is a structure node or a tree root.
    /// </summary>
    public static bool IsFolder(ITreeNode node)
    {
      // Throws ArgumentException for nodes without a linked object, such as a root.
      object linkedObject = ExtractLinkedObject(node);
      return linkedObject is StructureNodeDataObject
        || linkedObject is LogicalTreeNodeRootDataObject
        || linkedObject is StructureNode;
    }

    public static void ClearChildren(ITreeNode treeNode)
    {
      // Only the two known node types can be cleared. Any other ITreeNode makes this throw.
      if (treeNode is LogicalTreeNode)
      {
        (treeNode as LogicalTreeNode).Children.Clear();
      }
      else if (treeNode is FavoritesTreeNode)
      {
        (treeNode as FavoritesTreeNode).Children.Clear();
      }
      else
      {
        throw new ArgumentException("Unknown tree implementation");
      }
    }
  }
}
