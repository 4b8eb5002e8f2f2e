/*
 * Orders two byte arrays so that a zero result means equal content. Nulls come first, shorter
 * arrays come before longer ones, and equal-length arrays give 0 only when every byte matches.
 */
using System.Collections;
using Ixdalin.Infrastructure.ArgumentGuard;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    internal class ContentComparer : IComparer
    {
        #region IComparer Members

        int IComparer.Compare(
            object lhs,
            object rhs)
        {
            if (ReferenceEquals(lhs, null) && ReferenceEquals(rhs, null))
                return 0;
            else if (ReferenceEquals(lhs, null))
                return -1;
            else if (ReferenceEquals(rhs, null))
                return 1;

            ArgumentGuard.VerifyNullAndType(lhs, "lhs", typeof(byte[]));
            ArgumentGuard.VerifyNullAndType(rhs, "rhs", typeof(byte[]));

            var leftData = (byte[])lhs;
            var rightData = (byte[])rhs;

            var leftSize = leftData.GetLength(0);
            var rightSize = rightData.GetLength(0);

            // With equal lengths, any differing byte gives 1 whichever side is larger: {1,2} vs
            // {1,3} and {1,3} vs {1,2} both return 1, while {1,2} vs {1,2,3} returns -1 by length.
            if (leftSize == rightSize)
            {
                for (var index = 0; index < leftSize; index++)
                {
                    if (leftData[index] != rightData[index])
                        return 1;
                }

                return 0;
            }
            else if (leftSize < rightSize)
                return -1;
            else
                return 1;
        }

        #endregion
    }
}
