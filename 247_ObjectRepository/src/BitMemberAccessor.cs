/*
 * Reads and writes member values packed into a per-object BitVector. Each member of a class owns a
 * range of reserved bits, handed out by the BitAllocationMgr, and those bits hold an integer
 * index. For value and reference members, that index points into the member's BitLookup table, so
 * the vector stores only small indices while the lookup keeps the actual bytes or ObjectId. The
 * index methods read and write the number directly. Getters never reserve bits and return null,
 * ObjectId.Null or -1 when nothing is reserved or no lookup exists; setters first obtain the
 * value's index and then reserve enough bits for it.
 */
using System;
using ObjectRepository.Types;
using ObjectRepository.Elements;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
	internal class BitMemberAccessor
	{
		private BitAllocationMgr allocMgr;
		private BitVector bitVector;
		private BitLookupAccessor lookupAccessor;

        public BitMemberAccessor(BitAllocationMgr allocMgr,BitLookupAccessor lookupAccessor,
          BitVector bitVector)
        {
            this.allocMgr = allocMgr;
            this.bitVector = bitVector;
            this.lookupAccessor = lookupAccessor;
        }

        public BitVector BitVector
        {
            get { return bitVector; }
        }

        public byte[] GetValue(TypeCode classCode,TypeCode memberCode)
        {
            int[] reservedBits = allocMgr.GetReservedBits(classCode,memberCode);
            if(reservedBits == null)
                return null;
            BitLookup bitLookup = lookupAccessor.GetLookup(memberCode);
            if(bitLookup == null)
                return null;
            int bitIndex = bitVector.GetValue(reservedBits);
            return bitLookup[bitIndex];
        } 

        public void SetValue(TypeCode classCode,TypeCode memberCode,byte[] value)
        {
            BitLookup bitLookup = lookupAccessor.GetLookup(memberCode);
            // AssureValue yields the value's index in the lookup. Reserving for bitIndex+1 sizes
            // the bit range for indices 0 through bitIndex; for example, index 5 needs room for 6
            // values.
            int bitIndex = bitLookup.AssureValue(value);
            int[] reservedBits = allocMgr.AssureReservedBits(classCode,memberCode,bitIndex+1);
            bitVector.SetValue(reservedBits,bitIndex);
        }

        public ObjectId GetReference(TypeCode classCode,TypeCode memberCode)
        {
            int[] reservedBits = allocMgr.GetReservedBits(classCode,memberCode);
            if(reservedBits == null)
                return ObjectId.Null;
            BitLookup bitLookup = lookupAccessor.GetLookup(memberCode);
            if(bitLookup == null)
                return ObjectId.Null;
            int bitIndex = bitVector.GetValue(reservedBits);
            return bitLookup.GetReference(bitIndex);
        }

        public void SetReference(TypeCode classCode,TypeCode memberCode,ObjectId refId)
        {
            BitLookup bitLookup = lookupAccessor.GetLookup(memberCode);
            // Same scheme as SetValue, with the lookup holding the reference id instead of a byte
            // array.
            int bitIndex = bitLookup.AssureValue(refId);
            int[] reservedBits = allocMgr.AssureReservedBits(classCode,memberCode,bitIndex+1);
            bitVector.SetValue(reservedBits,bitIndex);
        }

        public int GetIndex(TypeCode classCode,TypeCode memberCode)
        {
            int[] reservedBits = allocMgr.GetReservedBits(classCode,memberCode);
            if(reservedBits == null)
                return -1;
            return bitVector.GetValue(reservedBits);
        }

        /// <summary>
        /// Stores the caller's number with no BitLookup involved, so GetIndex returns it unchanged.
        /// </summary>
        public void SetIndex(TypeCode classCode,TypeCode memberCode,int index)
        {
            int[] reservedBits = allocMgr.AssureReservedBits(classCode,memberCode,index+1);
            bitVector.SetValue(reservedBits,index);
        }
    }
}
