/*
 * Gives each member of a class its own bit positions, keeps those tables per class through an
 * optional broker, and maps values or object references to small integer indices. BitAllocationMgr
 * caches one BitAllocationInfo per class code, built from the stored bytes of the class's
 * DataClassInfo record. AssureReservedBits grows a member's positions and writes the serialized
 * table back when it changed. BitLookup stores each distinct value as an element of a lookup set
 * and reserves index 0 for null. Invalidate empties the cache, so the next access reloads from the
 * broker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.MetaData;

namespace ObjectRepository
{
	/// <summary>
	/// Without a broker, every table starts empty and nothing is persisted.
	/// </summary>
	internal class BitAllocationMgr
	{
		private ObjectBroker broker;
		private Dictionary<TypeCode, BitAllocationInfo> classInfos = new Dictionary<TypeCode, BitAllocationInfo>();

		public BitAllocationMgr()
			: this(null)
		{ }

		public BitAllocationMgr(ObjectBroker broker)
		{
			this.broker = broker;
		}

		/// <summary>
		/// Returns null when there is no broker or no record for the class, which gives an empty
		/// allocation table.
		/// </summary>
		private byte[] GetBitAllocationData(TypeCode classCode)
		{
			if (this.broker != null)
			{
				DataClassInfo dataInfo = (DataClassInfo)this.broker[typeof(DataClassInfo)]
					.Filter("ClassCode", (ulong)classCode).GetFirst();

				if (dataInfo != null)
					return dataInfo.BitAllocationData;
			}

			return null;
		}

		/// <summary>
		/// The DataClassInfo record is created and added to the broker on the first store for a
		/// class.
		/// </summary>
		private void StoreBitAllocationData(TypeCode classCode, byte[] bitAllocationData)
		{
			if (this.broker != null)
			{
				DataClassInfo dataInfo = (DataClassInfo)this.broker[typeof(DataClassInfo)]
					.Filter("ClassCode", (long)classCode).GetFirst();

				if (dataInfo == null)
				{
					dataInfo = new DataClassInfo();
					dataInfo.ClassCode = classCode;
					this.broker.Add(dataInfo);
				}

				dataInfo.BitAllocationData = bitAllocationData;
			}
		}

		/// <summary>
		/// Reads only the cache: a class that has not been loaded yet reports 0 rather than being
		/// loaded here.
		/// </summary>
		public int GetReservedBits(TypeCode classCode)
		{
			lock (this.classInfos)
			{
				BitAllocationInfo info;

				if (this.classInfos.TryGetValue(classCode, out info))
					return info.TotalReservedBits;

				return 0;
			}
		}

		public int[] GetReservedBits(TypeCode classCode, TypeCode memberCode)
		{
			BitAllocationInfo info = GetClassInfo(classCode);

			lock (info)
				return info.GetReservedBits(memberCode);
		}

		/// <summary>
		/// The table is built outside the lock, so the broker query does not hold classInfos. If
		/// another thread cached a table in the meantime, that table is returned and the new one is
		/// dropped, so every caller shares one instance per class.
		/// </summary>
		private BitAllocationInfo GetClassInfo(TypeCode classCode)
		{
			BitAllocationInfo info;

			lock (this.classInfos)
			{
				if (this.classInfos.TryGetValue(classCode, out info))
				{
					return info;
				}
			}

			info = new BitAllocationInfo(GetBitAllocationData(classCode));

			lock (this.classInfos)
			{
				BitAllocationInfo storedInfo;

				if (this.classInfos.TryGetValue(classCode, out storedInfo))
				{
					return storedInfo;
				}
				else
					this.classInfos.Add(classCode, info);
			}

			return info;
		}

		/// <summary>
		/// Returns the member's positions after making sure they can hold numericalCapacity
		/// distinct values. When the table changed, the whole table is serialized and stored.
		/// </summary>
		public int[] AssureReservedBits(TypeCode classCode, TypeCode memberCode, int numericalCapacity)
		{
			BitAllocationInfo info = GetClassInfo(classCode);

			// The store below takes the broker lock, so that lock is taken before the info lock.
			lock (broker != null ? broker.SyncRoot : info)
			lock (info)
			{
				int[] result = info.AssureReservedBits(memberCode, numericalCapacity);

				if (info.Dirty)
					StoreBitAllocationData(classCode, info.GetObjectData());

				return result;
			}
		}

		public void Invalidate()
		{
			lock (this.classInfos)
			{
				classInfos.Clear();
			}
		}
	}

	/// <summary>
	/// Index 0 always stands for a null value or ObjectId.Null. Every other index is the element id
	/// of a lookup element owned by ObjectId.Stub.
	/// </summary>
	internal class BitLookup
	{
		class ByteArrayComparer : IEqualityComparer<byte[]>
		{
			public bool Equals(byte[] x, byte[] y)
			{
				if (x == y)
					return true;
				if (x.Length != y.Length)
					return false;

				for (int i = 0; i < x.Length; i++)
					if (x[i] != y[i])
						return false;
				return true;
			}

			public int GetHashCode(byte[] obj)
			{
				int hashValue = 0;
				for (int i = 0; i < obj.Length && i < 4; i++)
					hashValue ^= obj[i] << (8 * i);

				return hashValue;
			}
		}

		private readonly TypeCode lookupCode;
		private readonly ElementSet lookupSet;

		public BitLookup(ElementSet lookupSet, TypeCode lookupCode)
		{
			this.lookupSet = lookupSet;
			this.lookupCode = lookupCode;
		}

		/// <summary>
		/// Index 0 gives null, and an index with no element throws.
		/// </summary>
		public byte[] this[int index]
		{
			get
			{
				lock (this.lookupSet.SyncRoot)
				{
					if (index == 0)
						return null;

					var lookupElement = this.lookupSet.Find(ObjectId.Stub, this.lookupCode, ElementId.FromInt(index));
					if (lookupElement == null)
						throw new ArgumentOutOfRangeException("index");

					return lookupElement.Content;
				}
			}
		}

		/// <summary>
		/// Same lookup as the indexer, but an index with no element gives ObjectId.Null instead of
		/// throwing.
		/// </summary>
		public ObjectId GetReference(int index)
		{
			lock (this.lookupSet.SyncRoot)
			{
				if (index == 0)
					return ObjectId.Null;

				var lookupElement = this.lookupSet.Find(ObjectId.Stub, this.lookupCode, ElementId.FromInt(index));
				if (lookupElement == null)
					return ObjectId.Null;

				return lookupElement.RefId;;
			}
		}

		/// <summary>
		/// Returns the index the value already has, or appends it under a new index. Find and
		/// append share one lock, so two callers cannot give the same value two indices.
		/// </summary>
		public int AssureValue(byte[] value)
		{
			lock (this.lookupSet.SyncRoot)
			{
				int index = FindValue(value);

				if (index >= 0)
					return index;

				this.lookupSet.MakeWriteable();

				index = ReserveLookupIndex();

				var newElement = this.lookupSet.Append(
					ElementId.FromInt(index), 
					ObjectId.Stub,
					this.lookupCode, 
					ElementVersion.Latest, 
					false,
					ObjectId.Null,
					value, 
					ElementState.Added | ElementState.Modified);

				this.lookupSet.NotifyModification(newElement, value, ObjectId.Null);
				return index;
			}
		}

		/// <summary>
		/// Searches the value range for exactly this value and returns the first match. A null
		/// value gives 0, and an absent value gives -1.
		/// </summary>
		public int FindValue(byte[] value)
		{
			lock (this.lookupSet.SyncRoot)
			{
				if (value == null)
					return 0;

				ValueAccessor accessor = (ValueAccessor)value;

				System.Collections.IEnumerator indices = this.lookupSet.FindValueRange(lookupCode, accessor, accessor);
				
				while (indices.MoveNext())
				{
					Element lookupElement = (Element)indices.Current;
					return ElementId.ToInt(lookupElement.Id);
				}

				return -1;
			}
		}



		public int AssureValue(ObjectId refId)
		{
			lock (this.lookupSet.SyncRoot)
			{
				int index = FindValue(refId);

				if (index >= 0)
					return index;

				this.lookupSet.MakeWriteable();

				index = ReserveLookupIndex();

				var newElement = this.lookupSet.Append(
					ElementId.FromInt(index),
					ObjectId.Stub,
					this.lookupCode,
					ElementVersion.Latest,
					false,
					refId,
					null,
					ElementState.Added | ElementState.Modified);

				this.lookupSet.NotifyModification(newElement, null, refId);
				return index;
			}
		}

		/// <summary>
		/// The pre-increment means that when MaxLookupIndex is still 0 the first index handed out
		/// is 1, so 0 stays free for null.
		/// </summary>
		private int ReserveLookupIndex()
		{
			return ++this.lookupSet.MaxLookupIndex;
		}

		public int FindValue(ObjectId refId)
		{
			lock (this.lookupSet.SyncRoot)
			{
				if (refId == ObjectId.Null)
					return 0;

				ValueAccessor accessor = (ValueAccessor)refId;

				System.Collections.IEnumerator indices = this.lookupSet.FindValueRange(lookupCode, accessor, accessor);

				while (indices.MoveNext())
				{
					Element lookupElement = (Element)indices.Current;
					return ElementId.ToInt(lookupElement.Id);
				}

				return -1;
			}
		}

		/// <summary>
		/// The extra one counts the implicit null entry at index 0.
		/// </summary>
		public int Count
		{
			get { return this.lookupSet.Count + 1; }
		}

		public bool Dirty
		{
			get { return this.lookupSet.IsModified; }
		}
	}

	/// <summary>
	/// Maps each member code to its list of bit positions within the class. Serialized layout: a
	/// UInt16 member count, then for each member a UInt64 code, a UInt16 length and that many
	/// UInt16 positions.
	/// </summary>
	internal class BitAllocationInfo
	{
		readonly Dictionary<TypeCode, int[]> memberBitPositions = new Dictionary<TypeCode, int[]>();
		bool dirty = false;

		public BitAllocationInfo(byte[] data)
		{
			if (data == null)
				return;

			BinaryReader reader = new BinaryReader(new MemoryStream(data));

			int count = reader.ReadUInt16();
			for (int j = 0; j < count; j++)
			{
				TypeCode memberCode = (TypeCode)reader.ReadUInt64();

				int size = reader.ReadUInt16();
				int[] positions = new int[size];
				memberBitPositions.Add(memberCode, positions);
				
				for (int k = 0; k < size; k++)
					positions[k] = reader.ReadUInt16();
			}
		}

		/// <summary>
		/// Serializing clears the dirty flag, so the caller must store the bytes it gets back.
		/// </summary>
		public byte[] GetObjectData()
		{
			BinaryWriter writer = new BinaryWriter(new MemoryStream());

			writer.Write((UInt16)memberBitPositions.Count);
			foreach (KeyValuePair<TypeCode, int[]> memberPositions in memberBitPositions)
			{
				writer.Write((UInt64)memberPositions.Key);

				writer.Write((UInt16)memberPositions.Value.Length);
				if (memberPositions.Value.Length >= UInt16.MaxValue)
					throw new RepositoryException("bit index limitation reached!");

				foreach (int bitPos in memberPositions.Value)
					writer.Write((UInt16)bitPos);
			}

			dirty = false;
			return ((MemoryStream)writer.BaseStream).ToArray();
		}

		/// <summary>
		/// Widens until 2^width is at least the capacity and never narrows. Width 0 with capacity 5
		/// goes 0→1→2→3 and returns 3 (8 values). Width 2 with capacity 4 returns 2. Width 0 with
		/// capacity 1 returns 1, because the loop starts at 0 when the current capacity is 1.
		/// </summary>
		internal static int GetBitWidth(int currentBitWidth, int numericalCapacity)
		{
			int currentCapacity = 1 << currentBitWidth;
			int targetBitWidth = currentBitWidth;

			for (int c = currentCapacity == 1 ? 0 : currentCapacity; c < numericalCapacity; c = currentCapacity)
			{
				targetBitWidth++;
				currentCapacity <<= 1;
			}
			return targetBitWidth;
		}

		public bool Dirty
		{
			get { return dirty; }
		}

		/// <summary>
		/// AssureReservedBits uses this sum as the next free position.
		/// </summary>
		public int TotalReservedBits
		{
			get
			{
				int res = 0;
				foreach (int[] positions in memberBitPositions.Values)
					res += positions.Length;
				return res;
			}
		}

		/// <summary>
		/// Returns the stored array itself, or an empty one for an unknown member.
		/// </summary>
		public int[] GetReservedBits(TypeCode memberCode)
		{
			int[] positions;
			if (memberBitPositions.TryGetValue(memberCode, out positions))
				return positions;
			else
				return new int[0];
		}

		/// <summary>
		/// Existing positions are kept and new bits are appended after all bits already reserved in
		/// the class, so a member's bits need not be contiguous. For example, a member holds [0,1],
		/// another member holds 3 bits (total 5), and the capacity is 6: the target width is 3 and
		/// the result is [0,1,5].
		/// </summary>
		public int[] AssureReservedBits(TypeCode memberCode, int numericalCapacity)
		{
			int currentWidth = 0;

			int[] currentPositions;
			if (memberBitPositions.TryGetValue(memberCode, out currentPositions))
				currentWidth = currentPositions.Length;

			int targetWidth = GetBitWidth(currentWidth, numericalCapacity);

			// For an unknown member whose target width is 0 (capacity 0 or less), null is
			// returned.
			if (currentWidth >= targetWidth)
				return currentPositions;

			int[] newPositions = new int[targetWidth];
			if (currentPositions != null)
				Array.Copy(currentPositions, newPositions, currentPositions.Length);

			// reserve
			int pos = TotalReservedBits;

			for (int p = currentWidth; p < targetWidth; p++)
				newPositions[p] = pos++;

			// store
			memberBitPositions[memberCode] = newPositions;

			dirty = true;
			return newPositions;
		}
	}
}
