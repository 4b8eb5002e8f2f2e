/*
 * Builds the context menu for a condition tree node and turns clicks into typed events for the
 * editor. The compound event offers switching its condition operator, the operator node offers
 * switching its condition's object operator, and conditions and object leaves offer removal. Each
 * menu item's Tag carries what its click handler needs, and the handler casts it back, so the Tag
 * set in Menu and the cast in the handler must match. Nothing here changes the model; subscribers
 * to the four events make the change.
 */
using System;
using Ixdalin.Controls.Toolkit;
using System.Windows.Forms;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;

namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    /// <summary>
    /// Identifies which object to remove and the condition it sits in.
    /// </summary>
    internal class RemoveObjectArgs : EventArgs
    {
        public CompoundEventObject Object { get; set; }
        public CompoundEventCondition Condition { get; set; }
    }

    internal class RemoveConditionArgs : EventArgs
    {
        public CompoundEventCondition Condition { get; set; }
    }

    /// <summary>
    /// Carries the condition whose object operator flips and the operator it flips to.
    /// </summary>
    internal class ObjectOperatorArgs : EventArgs
    {
        public CompoundEventCondition RelatedCondition { get; set; }
        public ObjectOperator NewOperator { get; set; }
    }

    internal class ConditionOperatorArgs : EventArgs
    {
        public ConditionOperation NewOperator { get; set; }
    }

    internal class ConditionTreeMenuProvider : MenuProvider
    {
        /// <summary>
        /// Builds a fresh menu on each call; a tag of none of the four kinds yields an empty menu.
        /// </summary>
        public System.Windows.Forms.Menu Menu(object tag)
        {
            var menu = new ContextMenu();
            if (tag is CompoundEvent)
            {
                var ce = (CompoundEvent) tag;
                var currentOperation = ce.ConditionOp;
                // The label offers the opposite of the current operator; for example, And shows
                // the change-to-Or text.
                var menuItem = new MenuItem(currentOperation == ConditionOperation.And ? Resource.MenuChangeToOr : Resource.MenuChangeToAnd,
                                            InvokeConditionOperatorChanged);
                // The target operator is fixed here when the menu is built, so the click handler
                // only reads it.
                menuItem.Tag = currentOperation == ConditionOperation.And ? ConditionOperation.Or : ConditionOperation.And;
                menu.MenuItems.Add(menuItem);
            }

            if (tag is ObjectOperationTreeNode)
            {
                var oot = (ObjectOperationTreeNode) tag;
                var ce = oot.Condition;
                var currentOperation = ce.ObjectOp;
                var menuItem = new MenuItem(currentOperation == ObjectOperator.And ? Resource.MenuChangeToOr : Resource.MenuChangeToAnd,
                                            InvokeObjectOperatorChanged);
                // Unlike the event menu, the Tag here is the condition, and the new operator is
                // worked out at click time.
                menuItem.Tag = oot.Condition;
                menu.MenuItems.Add(menuItem);
            }

            if (tag is CompoundEventCondition)
            {
                var ce = (CompoundEventCondition)tag;
                var menuItem = new MenuItem(Resource.Remove, InvokeRemoveCondition);
                menuItem.Tag = ce;
                menu.MenuItems.Add(menuItem);
            }

            if (tag is CompoundEventObjectTag)
            {
                var menuItem = new MenuItem(Resource.Remove, InvokeRemoveObject);
                menuItem.Tag = tag;
                menu.MenuItems.Add(menuItem);
            }

            return menu;
        }

        public event EventHandler<ConditionOperatorArgs> ConditionOperatorChanged;
        public event EventHandler<ObjectOperatorArgs> ObjectOperatorChanged;

        private void InvokeConditionOperatorChanged(object sender, EventArgs e)
        {
            // The Tag holds the ConditionOperation set in Menu.
            var t = (ConditionOperation) ((MenuItem) sender).Tag;
            var eventArgs = new ConditionOperatorArgs();
            eventArgs.NewOperator = t;
            // Raised only when something has subscribed; otherwise the click does nothing.
            if (ConditionOperatorChanged != null)
            {
                ConditionOperatorChanged(this, eventArgs);
            }
        }

        private void InvokeObjectOperatorChanged(object sender, EventArgs e)
        {
            var eventArgs = new ObjectOperatorArgs();
            eventArgs.RelatedCondition = (CompoundEventCondition) ((MenuItem) sender).Tag;
            // Flips the condition's current operator: And becomes Or, and anything else becomes
            // And.
            eventArgs.NewOperator = eventArgs.RelatedCondition.ObjectOp == ObjectOperator.And
                                        ? ObjectOperator.Or
                                        : ObjectOperator.And;
            if (ObjectOperatorChanged != null)
            {
                ObjectOperatorChanged(this, eventArgs);
            }
        }

        public event EventHandler<RemoveConditionArgs> RemoveCondition;
        public event EventHandler<RemoveObjectArgs> RemoveObject;

        private void InvokeRemoveCondition(object sender, EventArgs e)
        {
            var eventArgs = new RemoveConditionArgs();
            eventArgs.Condition = (CompoundEventCondition) ((MenuItem) sender).Tag;
            if (RemoveCondition != null)
            {
                RemoveCondition(this, eventArgs);
            }
        }

        private void InvokeRemoveObject(object sender, EventArgs e)
        {
            var eventArgs = new RemoveObjectArgs();
            // The object tag supplies both the object and its owning condition for the remover.
            var tag = (CompoundEventObjectTag) ((MenuItem) sender).Tag;
            eventArgs.Object = tag.EventObject;
            eventArgs.Condition = tag.Condition;
            if (RemoveObject != null)
            {
                RemoveObject(this, eventArgs);
            }
        }
    }
}
