using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {
  using ObjectRepository.Packages.Core;

  /// <summary>
  ///  ChildrenProvider sorting the children by their order.
  /// </summary>
  public class OrderedTreeChildrenProvider : ReflectionChildrenProvider {
    /// <summary>
    /// Same extraction as the base class, but children are ordered by OrderByComparer instead of by
    /// name.
    /// </summary>
    public OrderedTreeChildrenProvider() : base(new OrderByComparer()) {
    }
  }
}
