/*
 * Orders two objects by their GetHashCode values through an explicit ComparisonProvider
 * implementation.
 */
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages;

namespace ObjectRepository.Toolkit
{
    public class ObjectIdComparisonProvider : ComparisonProvider
    {
        #region ComparisonProvider Members

        bool ComparisonProvider.Compare(object lhs, object rhs)
        {
            // Equal hash codes yield false; a null argument throws.
            return lhs.GetHashCode() < rhs.GetHashCode();
        }

        #endregion
    }
}
