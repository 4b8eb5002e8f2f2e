/*
 * Read-only stream over a mapped file view, which it owns and unmaps on dispose. Writes never
 * touch the view: they are stored in a dictionary keyed by the stream position. A read that starts
 * exactly at a stored position returns those bytes, and all other reads come from the view.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using log4net;

namespace ObjectRepository.Storage.FileStorage
{
	internal class MappedMemoryStreamWin32 : UnmanagedMemoryStream
	{
		private bool disposed;
		private readonly ILog Logger = LogManager.GetLogger(typeof(MappedMemoryStreamWin32));
		private Dictionary<long, byte[]> cache = new Dictionary<long, byte[]>();

		[DllImport("kernel32", EntryPoint = "UnmapViewOfFile")]
		private static extern bool UnmapViewOfFile(System.IntPtr lpBaseAddress);

		private global::System.IntPtr handle;

		/// <summary>
		/// handle is the view's base address that UnmapViewOfFile expects, while b may point past
		/// it at the chosen offset.
		/// </summary>
		public unsafe MappedMemoryStreamWin32(global::System.IntPtr handle, byte* b, int size, int capacity,
											  System.IO.FileAccess read)
			: base(b, size, capacity, read)
		{
			if (Logger.IsDebugEnabled)
			Logger.DebugFormat("created size={0} capacity={1}", size, capacity);
			this.handle = handle;
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				try
				{
					if (disposing)
					{
						if (handle != System.IntPtr.Zero)
						{
							UnmapViewOfFile(handle);
							handle = System.IntPtr.Zero;
						}
					}
				}
				finally
				{
					// Marks the stream disposed and releases the base stream even if unmapping
					// throws.
					disposed = true;
					base.Dispose(disposing);
				}
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			byte[] cachedData;
			// Only an exact position match hits; a read starting inside a stored write goes to the
			// view. At most the stored length is copied, and Position is advanced by hand because
			// the base stream is bypassed.
			if (cache.TryGetValue(Position, out cachedData))
			{
				int copied = System.Math.Min(count, cachedData.Length);
				System.Array.Copy(cachedData, 0, buffer, offset, copied);
				if (Logger.IsDebugEnabled)
				Logger.DebugFormat("Position={0} Offset={1} Count={2}", Position, offset, count);
				Position += copied;
				return copied;
			}
			return base.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Writes never reach the mapped memory: a copy is kept keyed by Position, and
			// Dictionary.Add throws if that key is written again.
			byte[] data = new byte[count];
			System.Array.Copy(buffer, offset, data, 0, count);
			cache.Add(Position, data);
			if (Logger.IsDebugEnabled)
			Logger.DebugFormat("Position={0} Offset={1} Count={2}", Position, offset, count);
		}
	}
}
