/*
 * Lists, counts and tests for an object's children by passing the parent and a comparer to
 * Util.ExtractChildren. Sorting is requested only when listing. The comparer is fixed at
 * construction and defaults to NamedObjectComparer.
 */
using System;
using System.Collections;
using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {
  using Ixdalin.Vms.Shared.Infrastructure.Services;
  using Packages;
  using Packages.Core;

  /// <summary>
  /// Implementation of ChildrenProvider sorting the children 
  /// with a comparer.
  /// </summary>
  public class ReflectionChildrenProvider : ChildrenProvider {
    #region fields
    readonly IComparer comparer;

    #endregion

    #region construtcor

    /// <summary>
    /// Constructor.
    /// </summary>
    public ReflectionChildrenProvider()
      : this(new NamedObjectComparer()) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public ReflectionChildrenProvider(IComparer comparer) {

      // A null comparer is rejected here, so the field is never null when children are extracted.
      if (comparer == null) {
        throw new ArgumentNullException("comparer");
      }

      this.comparer = comparer;
    }
    #endregion

    #region methods
    /// <summary>
    /// Children.
    /// </summary>
    public IEnumerable Children(object parent, bool sort) {
      return ChildrenImp(parent, sort);
    }

    public IEnumerable Children(object parent) {
      return ChildrenImp(parent, true);
    }

    public bool HasChildren(object parent) {
      // Sorting is skipped because only the count matters, but the full child list is still
      // fetched just to test its size.
      ArrayList children = ChildrenImp(parent, false);
      return (children.Count > 0);
    }

    public int ChildrenCount(object parent) {
      ArrayList children = ChildrenImp(parent, false);
      return children.Count;
    }

    /// <summary>
    /// Children.
    /// </summary>
    private ArrayList ChildrenImp(object parent, bool sort) {
      return Util.ExtractChildren(parent, comparer, sort);
    }
    #endregion
  }
}
