/*
 * Supplies the text shown for each condition tree node, chosen by the tag's type: the event's
 * AND/OR gating label, the condition's name from CompoundEventModel, the object operator label, or
 * the object's display name. Any other tag gets "none".
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;

namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    internal class ConditionTreeCaptionProvider : CaptionProvider
    {
        public string Caption(object tag)
        {
            if (tag is CompoundEvent)
            {
                var ce = (CompoundEvent)tag;
                return ce.ConditionOp == ConditionOperation.And ? Resource.ANDGating : Resource.ORGating;
            }
            
            if (tag is CompoundEventCondition)
            {
                return CompoundEventModel.GetConditionName((CompoundEventCondition)tag);
            }

            if (tag is ObjectOperationTreeNode)
            {
                var operationNode = (ObjectOperationTreeNode)tag;
                return ObjectOperationText(operationNode.Condition.ObjectOp);
            }

            if (tag is CompoundEventObjectTag)
            {
                var coi = ((CompoundEventObjectTag) tag).EventObject;
                return coi.DisplayName;
            }

            return "none";
        }

        /// <summary>
        /// Maps And to the AND label and any other value to the OR label.
        /// </summary>
        internal static string ObjectOperationText(ObjectOperator op)
        {
            return op == ObjectOperator.And ? Resource.ANDGating : Resource.ORGating;
        }
    }
}
