/*
 * Presents a chain of heap clusters as a stream that grows by appending and is read backwards from
 * its end. Each cluster holds 16376 data bytes, and its last 8 bytes hold the position of the
 * previous cluster, with -1 ending the chain. A stream is identified by its newest end (block plus
 * offset), which Append moves forward. Read copies backwards from that end toward the first bytes,
 * stepping to earlier clusters as each one is used up.
 */
using System;

namespace ObjectRepository.Storage.FileStorage
{
	internal class ClusterStream
	{
		#region Private fields

		private ClusterHeap heap;
		private long startBlock;
		private int startOffset;

		private long currentPosition;
		private long currentBlock;
		private int currentOffset;

		private const int HeaderSize = 8;
		private const int DataBlockSize = ClusterHeap.ClusterSize - HeaderSize;
		private const int HeaderOffset = DataBlockSize;

		#endregion

		#region Constructor

		/// <summary>
		/// Opens an existing chain at a memory index (block plus offset) and positions reading at
		/// that end.
		/// </summary>
		public ClusterStream(ClusterHeap heap, long startIndex)
		{
			this.heap = heap;
			startBlock = ExtractBlock(startIndex);
			startOffset = ExtractBlockOffset(startIndex);
			SeekOrigin();
		}

		/// <summary>
		/// Starts a new chain whose first cluster records -1 as its previous cluster.
		/// </summary>
		public ClusterStream(ClusterHeap heap)
		{
			this.heap = heap;
			startBlock = -1;
			startOffset = 0;
			AllocateNewBlock();
		}

		/// <summary>
		/// Allocates a cluster, writes the former newest block into its trailer as the back link,
		/// and makes it the new end with offset 0.
		/// </summary>
		private void AllocateNewBlock()
		{
			long prevBlock = startBlock;
			startBlock = heap.Allocate();
			heap.Write(startBlock + HeaderOffset, BitConverter.GetBytes(prevBlock), 0, 8);
			startOffset = 0;
			SeekOrigin();
		}

		/// <summary>
		/// Reads the back link from a cluster's last 8 bytes; a negative block gives -1 without
		/// reading.
		/// </summary>
		private static long GetPrevBlock(ClusterHeap heap, long block)
		{
			if (block < 0) return -1;
			byte[] buffer = new byte[8];
			heap.Read(block + HeaderOffset, buffer, 0, HeaderSize);
			return BitConverter.ToInt64(buffer, 0);
		}

		#endregion

		#region Public Interface

		/// <summary>
		/// Block plus offset as one number. The block is a multiple of 16384 and the offset is
		/// below 16376, so ExtractBlock and ExtractBlockOffset recover both.
		/// </summary>
		public long MemoryIndex
		{
			get
			{
				return currentBlock + currentOffset;
			}
		}

		public long Position
		{
			get
			{
				return currentPosition;
			}
		}

		public void SeekOrigin()
		{
			currentPosition = 0;
			currentBlock = startBlock;
			currentOffset = startOffset;
		}

		/// <summary>
		/// Offset in the newest cluster plus 16376 for each earlier cluster. For example, three
		/// clusters with offset 100 give 100 + 2 * 16376 = 32852.
		/// </summary>
		public long Length
		{
			get
			{
				long ret = startOffset;
				long block = startBlock;
				while (block >= 0)
				{
					block = GetPrevBlock(heap, block);
					if (block >= 0)
						ret += DataBlockSize;
				}
				return ret;
			}
		}

		/// <summary>
		/// True when there is no block, or when reading has reached offset 0 of the oldest cluster.
		/// </summary>
		public bool EOI
		{
			get
			{
				if (currentBlock < 0) return true;
				if (GetPrevBlock(heap, currentBlock) < 0) if (currentOffset == 0) return true;
				return false;
			}
		}

		/// <summary>
		/// Fills the rest of the current cluster and allocates the next one as soon as a cluster is
		/// exactly full, then recurses for the remainder. For example, offset 16000 and 1000 bytes
		/// writes 376, links a new cluster and writes 624 there. It ends by seeking to the new end.
		/// </summary>
		public void Append(byte[] buffer, int offset, int count)
		{
			if (count <= 0) return;
			int countToEnd = DataBlockSize - startOffset;
			if (count <= countToEnd)
			{
				heap.Write(startBlock + startOffset, buffer, offset, count);
				startOffset += count;
				if (startOffset == DataBlockSize)
					AllocateNewBlock();
			}
			else
			{
				if (countToEnd > 0)
					heap.Write(startBlock + startOffset, buffer, offset, countToEnd);
				AllocateNewBlock();
				Append(buffer, offset + countToEnd, count - countToEnd);
			}
			SeekOrigin();
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			// Block 0 is the file header, never a stream cluster; an index of -1 (no id stream) maps to it.
			if (currentBlock <= 0) return 0;

			// Copies up to count bytes ending at the read point into the tail of the buffer range,
			// then continues in the previous cluster for the rest. For example, after appending
			// ABCDEF, two reads of 2 return EF and then CD.
			int countToEnd = currentOffset;
			if (count < countToEnd)
				countToEnd = count;
			if (countToEnd > 0)
				heap.Read(currentBlock + currentOffset - countToEnd, buffer, offset + count - countToEnd, countToEnd);
			currentPosition += countToEnd;

			if (countToEnd < count)
			{
				currentOffset = DataBlockSize;
				currentBlock = GetPrevBlock(heap, currentBlock);
				return (countToEnd + Read(buffer, offset, count - countToEnd));
			}
			else
			{
				currentOffset -= countToEnd;
				return (countToEnd);
			}
		}

		#endregion

		#region Utility Methods

		public static long ExtractBlock(long memIndex)
		{
			return (memIndex / ClusterHeap.ClusterSize) * ClusterHeap.ClusterSize;
		}

		public static int ExtractBlockOffset(long memIndex)
		{
			return (int)(memIndex % ClusterHeap.ClusterSize);
		}

		/// <summary>
		/// Same backward copy as Read, but from any memory index and without a stream object; it
		/// stops early once the chain's first cluster has been passed.
		/// </summary>
		public static long InstantRead(ClusterHeap heap, long memIndex, byte[] buffer, int offset, int count)
		{
			long block = ExtractBlock(memIndex);
			int blockOffset = ExtractBlockOffset(memIndex);
			int countToStart = blockOffset;
			if (count < countToStart)
				countToStart = count;
			if (countToStart > 0)
				heap.Read(block + blockOffset - countToStart, buffer, offset + count - countToStart, countToStart);
			if (countToStart < count)
			{
				blockOffset = DataBlockSize;
				block = GetPrevBlock(heap, block);
				if (block < 0) return countToStart;
				return countToStart + InstantRead(heap, block + blockOffset, buffer, offset, count - countToStart);
			}
			else
				return countToStart;
		}

		public static void TruncateStart(ClusterHeap heap, long startIndex, long newStartIndex)
		{
			// This truncates the starting bytes (from newStartIndex to startIndex, NOT inclusive) of the stream. This makes newIndex as the
			// index value of the stream.
			// We first identify the block to which newStartIndex belongs, then deallocate all the blocks that begin after newStartIndex.
			// For deallocating, we simply move in the reverse direction from the block containing startIndex till we find newStartIndex.
			long startBlock = ExtractBlock(startIndex);
			long newStartBlock = ExtractBlock(newStartIndex);
			if (startBlock == newStartBlock) return;

			// Frees clusters from startIndex's block back toward newStartIndex's block, which is
			// kept. If that block is not in the chain, every cluster back to the first is freed.
			while (startBlock >= 0)
			{
				if (startBlock == newStartBlock) return;
				long prevBlock = GetPrevBlock(heap, startBlock);
				heap.Free(startBlock);
				startBlock = prevBlock;
			}
		}

		public static void TruncateEnd(ClusterHeap heap, long startIndex, long newEndIndex)
		{
		}

		#endregion
	}
}
