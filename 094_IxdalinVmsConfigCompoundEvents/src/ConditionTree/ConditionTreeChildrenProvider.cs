/*
 * Defines the condition tree's shape for the tree control: a CompoundEvent has its conditions as
 * children, and each condition has exactly one ObjectOperationTreeNode. That node has one
 * CompoundEventObjectTag per object, and object tags are leaves. HasChildren, Children and
 * ChildrenCount must agree on these levels, so a change to one level has to be made in all three.
 */
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;

namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    internal class ConditionTreeChildrenProvider : ChildrenProvider
    {
        public bool HasChildren(object parent)
        {
            if (parent is CompoundEvent)
            {
                var ce = (CompoundEvent)parent;
                return ! ce.IsEmpty();
            }

            if (parent is CompoundEventCondition)
            {
                // Always true, even for a condition with no objects, because its operator node is
                // shown regardless.
                return true;
            }

            if (parent is ObjectOperationTreeNode)
            {
                var operationNode = (ObjectOperationTreeNode) parent;
                return ! operationNode.Condition.IsEmpty();
            }

            // CompoundEventObjectTag
            return false;
        }

        public IEnumerable Children(object parent)
        {
            if (parent is CompoundEvent)
            {
                var ce = (CompoundEvent)parent;
                foreach (var condition in ce.GetEventConditions()) 
                {
                    yield return condition;
                }
            }
            else if (parent is CompoundEventCondition)
            {
                // Yields exactly one operator node, matching ChildrenCount's 1.
                for (int i = 0; i < 1; i++)
                {
                    // A new wrapper is created on each enumeration, so node objects are not the
                    // same instances across calls.
                    yield return new ObjectOperationTreeNode((CompoundEventCondition)parent);
                }
            }
            else if (parent is ObjectOperationTreeNode)
            {
                var operation = (ObjectOperationTreeNode)parent;
                foreach (var coi in operation.Condition.GetObjects())
                {
                    // Each tag carries its condition so that removal knows where the object
                    // belongs.
                    yield return new CompoundEventObjectTag(coi, operation.Condition);
                }
            }
            else if (parent is CompoundEventObjectTag)
            {
                //Nothing to do here
            }
        }

        public int ChildrenCount(object parent)
        {
            if (parent is CompoundEvent)
            {
                var ce = (CompoundEvent)parent;
                return ce.Count;
            }

            if (parent is CompoundEventCondition)
            {
                return 1;
            }

            if (parent is ObjectOperationTreeNode)
            {
                var operationNode = (ObjectOperationTreeNode) parent;
                return operationNode.Condition.Count;
            }

            // CompoundEventObjectTag
            return 0;
        }
    }
}
