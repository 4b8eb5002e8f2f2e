/*
 * Packs small integers into chosen bit positions of a byte array. Reads past the end of the array
 * give zero bits, and writes grow the array and set a dirty flag that callers clear with
 * ResetDirty.
 */
using System;

namespace ObjectRepository
{
	internal class BitVector
	{
		private byte[] data;
		private bool dirty;

		public BitVector(byte[] data)
		{
			this.data = data;
			if (this.data == null) this.data=new byte[0];
		}

		public BitVector(): this(null)
		{}

		private void CalcArrayIndex(int bitPosition, out int index, out int bitMask)
		{
			// Bit 11 maps to byte 1 with mask 8, and within a byte the bits run least significant
			// first.
			index = bitPosition >> 3;
			bitMask = 1 << (bitPosition & 7);
		}

		private bool ReadBit(int bitPosition)
		{
			int index;
			int bitMask;

			CalcArrayIndex(bitPosition, out index, out bitMask);

			if (index >= data.Length) return false;

			return (data[index] & bitMask) > 0;
		}
		
		private void WriteBit(bool value, int bitPosition)
		{
			int index;
			int bitMask;

			CalcArrayIndex(bitPosition, out index, out bitMask);

			// The first write after construction or ResetDirty copies the array, so the array
			// passed in or last read from Data is left unchanged.
			if (index >= data.Length || !dirty)
			{
				int newLength = Math.Max(index+1,data.Length);
				byte[] tmp = new byte[newLength];
				System.Array.Copy(data,tmp,data.Length);
				data = tmp;
				dirty = true;
			}

			if (!value)
				data[index] = (byte)(data[index] & ~bitMask);
			else
				data[index] = (byte)(data[index] | bitMask);
		}

		public int GetValue(int[] bitPositions)
		{
			int result=0;
			for (int i=0; i<bitPositions.Length; i++)
			{
				// Bit i of the result comes from bitPositions[i].
				int val = ReadBit(bitPositions[i]) ? 1 << i : 0;
				result = result | val;
			}
			return result;
		}

		public void SetValue(int[] bitPositions, int value)
		{
			for (int i=0; i<bitPositions.Length; i++)
			{
				bool shouldBeSet =  (value & (1 << i)) != 0;
				WriteBit(shouldBeSet,bitPositions[i]);
			}
		}

		public byte[] Data
		{
			get {return data;}
		}

		public bool Dirty
		{
			get {return dirty;}
		}

		public void ResetDirty()
		{
			dirty = false;
		}
	}
}
