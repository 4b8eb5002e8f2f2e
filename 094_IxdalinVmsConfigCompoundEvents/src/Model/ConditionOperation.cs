/*
 * Operator combining a compound event's conditions, stored as its ConditionOp.
 */
namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    internal enum ConditionOperation
    {
        And,
        Or
    }
}
