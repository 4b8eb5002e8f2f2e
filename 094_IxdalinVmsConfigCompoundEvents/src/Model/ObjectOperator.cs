/*
 * Operator combining the objects within one condition, stored as its ObjectOp.
 */
namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    internal enum ObjectOperator
    {
        And,
        Or
    }
}
