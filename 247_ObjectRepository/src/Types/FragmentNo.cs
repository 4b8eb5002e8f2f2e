/*
 * Fragment numbers; Undefined (0) acts as a wildcard in StripeId.Matches.
 */
using System;

namespace ObjectRepository.Types
{
    /// <exclude/>
    [Serializable]
    public enum FragmentNo
    {
        Undefined = 0
    } 

}
