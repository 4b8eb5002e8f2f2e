/*
 * Pairs an event object with the condition it belongs to so the pair can serve as one value, equal
 * to another tag exactly when both parts are equal by their own Equals. The hash multiplies the
 * object's hash by 397 and XORs in the condition's hash, and it needs both parts non-null, though
 * Equals tolerates null parts.
 */
namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{

    class CompoundEventObjectTag
    {

        public CompoundEventObjectTag(Model.CompoundEventObject eventObject, Model.CompoundEventCondition condition)
        {
            EventObject = eventObject;
            Condition = condition;
        }

        public Model.CompoundEventObject EventObject { get; private set; }

        public Model.CompoundEventCondition Condition { get; private set; }

        protected bool Equals(CompoundEventObjectTag other)
        {
            return Equals(EventObject, other.EventObject) && Equals(Condition, other.Condition);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CompoundEventObjectTag) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (EventObject.GetHashCode()*397) ^ Condition.GetHashCode();
            }
        }
    }
}
