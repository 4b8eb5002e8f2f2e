namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    /// <summary>
    /// The operator node of a condition in the condition tree: shows how the condition's objects are
    /// joined; its children are the objects. Nodes of the same condition are equal, so a new one finds
    /// the shown node.
    /// </summary>
    class ObjectOperationTreeNode
    {
        public ObjectOperationTreeNode(Model.CompoundEventCondition condition)
        {
            Condition = condition;
        }

        public Model.CompoundEventCondition Condition { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectOperationTreeNode;
            return other != null && Equals(Condition, other.Condition);
        }

        public override int GetHashCode()
        {
            return Condition.GetHashCode();
        }
    }
}
