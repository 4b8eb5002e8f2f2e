/*
 * Pairs a TypeCode with a fragment number; Matches compares two stripe ids.
 */
using System;
using ObjectRepository.Elements;

namespace ObjectRepository.Types
{
    /// <summary>
    /// only used to identify fragmented typecodes
    /// </summary>
    /// <exclude/>
    [Serializable]
    public struct StripeId 
    {
        public TypeCode TypeCode;
        public FragmentNo Fragment;
        public StripeId(TypeCode typeCode, FragmentNo fragment)
        {
            this.TypeCode = typeCode;
            this.Fragment = fragment;
        }

        public StripeId(TypeCode typeCode)
        {
            TypeCode = typeCode;
            // 0 is FragmentNo.Undefined, so this id matches every fragment of the type.
            Fragment = 0;
        }

        /// <summary>
        /// Type codes must be equal. An Undefined fragment on this instance matches any fragment of
        /// id, but not the other way round.
        /// </summary>
        public bool Matches(StripeId id)
        {
            if ( id.TypeCode != TypeCode)
                return false;

            if (Fragment != FragmentNo.Undefined && Fragment != id.Fragment)
                return false;

            return true;
        }
    }

  
}
