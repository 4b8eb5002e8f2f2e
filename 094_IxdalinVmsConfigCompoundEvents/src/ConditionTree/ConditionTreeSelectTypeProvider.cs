/*
 * Makes object leaves of the condition tree multi-selectable and every other node unselectable.
 */
using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    internal class ConditionTreeSelectTypeProvider : SelectTypeProvider
    {
        public SelectType SelectType(object tag)
        {
            if (tag is CompoundEventObjectTag)
            {
                return Ixdalin.Controls.Toolkit.SelectType.Multiple;
            }

            return Ixdalin.Controls.Toolkit.SelectType.None;
        }
    }
}
