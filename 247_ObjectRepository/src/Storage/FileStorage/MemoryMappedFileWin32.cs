/*
 * Opens a file through FileStream and builds a read-only Win32 file mapping over it with P/Invoke,
 * then hands out MappedMemoryStreamWin32 instances as views. Size is fixed when the file is
 * opened, so later growth of the file is not visible through this object. Dispose closes the
 * mapping handle and the file stream together; each view stream unmaps its own view separately.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace ObjectRepository.Storage.FileStorage
{
	/// <summary>
	/// Opens or creates a file read-write with shared access and maps it read-only; every view
	/// maps the file size taken at open and reads from its given offset to the end.
	/// </summary>
	internal class MemoryMappedFileWin32 : IDisposable
	{
		/// <summary>
		/// Values match the Win32 FILE_MAP_* access flags passed to MapViewOfFile.
		/// </summary>
		[Flags]
		private enum FileMapAccess : uint
		{
			FileMapCopy = 0x0001,
			FileMapWrite = 0x0002,
			FileMapRead = 0x0004,
			FileMapAllAccess = 0x001f,
			FileMapExecute = 0x0020,
		}

		/// <summary>
		/// Win32 PAGE_* and SEC_* flags for CreateFileMapping; only PageReadonly is used here.
		/// </summary>
		[Flags]
		private enum FileMapProtection : uint
		{
			PageReadonly = 0x02,
			PageReadWrite = 0x04,
			PageWriteCopy = 0x08,
			PageExecuteRead = 0x20,
			PageExecuteReadWrite = 0x40,
			SectionCommit = 0x8000000,
			SectionImage = 0x1000000,
			SectionNoCache = 0x10000000,
			SectionReserve = 0x4000000,
		}

		private bool disposed;

		[DllImport("Kernel32", EntryPoint = "CreateFileMapping", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, FileMapProtection flProtect, int dwMaxSizeHi, int dwMaxSizeLow, string lpName);

		[DllImport("Kernel32", EntryPoint = "MapViewOfFile", SetLastError = true, CharSet = CharSet.Auto)]
		static extern IntPtr MapViewOfFile(IntPtr hFileMapping, FileMapAccess dwDesiredAccess, Int32 dwFileOffsetHigh, Int32 dwFileOffsetLow, Int32 dwNumberOfBytesToMap);

		[DllImport("kernel32", SetLastError = true)]
		private static extern bool CloseHandle(System.IntPtr hFile);

		private System.IntPtr handle;
		private System.IO.FileStream fileStream;

		public MemoryMappedFileWin32(string fileName)
		{
			fileStream = File.Open(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
			Size = (int)fileStream.Length;
			// A maximum size of 0 maps the file at its current length; Win32 refuses this for an
			// empty file, which then throws here.
			handle = CreateFileMapping(fileStream, FileMapProtection.PageReadonly, 0, string.Empty);
			// The parameterless Win32Exception picks up the error code recorded because
			// SetLastError is true.
			if (handle == System.IntPtr.Zero) throw new Win32Exception();
		}

		public int Size { get; private set; }

		public static MemoryMappedFileWin32 CreateFromFile(string fileName)
		{
			return new MemoryMappedFileWin32(fileName);
		}

		public unsafe System.IO.Stream CreateViewStreamWin32(int offSet)
		{
			// Maps Size bytes from file offset 0 and only then advances the pointer, so offSet
			// changes where the stream starts but not what is mapped.
			System.IntPtr baseAddress = MapViewOfFile(handle, FileMapAccess.FileMapRead, 0, Size);
			if (baseAddress == System.IntPtr.Zero) throw new Win32Exception();
			byte* bytes = (byte*)baseAddress.ToPointer() + offSet;
			// The view address is the handle the stream later unmaps; it reads from the offset on.
			return new MappedMemoryStreamWin32(baseAddress, bytes, Size - offSet, Size - offSet, System.IO.FileAccess.Read);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				try
				{
					if (disposing)
					{
						if (handle != System.IntPtr.Zero) CloseHandle(handle);
						handle = System.IntPtr.Zero;
						fileStream.Close();
					}
				}
				finally
				{
					disposed = true;
				}
			}
		}

		/// <summary>
		/// Splits the 64-bit size into the high and low 32-bit halves Win32 expects; for example
		/// 0x100000010 gives high 1 and low 16.
		/// </summary>
		private static IntPtr CreateFileMapping(FileStream file, FileMapProtection flProtect, Int64 ddMaxSize, string lpName)
		{
			int lpMaxSizeLow = (Int32)(ddMaxSize & 0xFFFFFFFF);
			int lpMaxSizeHi = (Int32)(ddMaxSize >> 32);
			return CreateFileMapping(file.SafeFileHandle.DangerousGetHandle(), System.IntPtr.Zero, flProtect, lpMaxSizeHi, lpMaxSizeLow, lpName);
		}

		/// <summary>
		/// Same high and low split as above, applied to the file offset of the view.
		/// </summary>
		private static IntPtr MapViewOfFile(IntPtr hFileMapping, FileMapAccess dwDesiredAccess, Int64 ddFileOffset, int dwNumberOfBytesToMap)
		{
			Int32 lpFileOffsetLow = (Int32)(ddFileOffset & 0xFFFFFFFF);
			Int32 lpFileOffsetHigh = (Int32)(ddFileOffset >> 32);
			return MapViewOfFile(hFileMapping, dwDesiredAccess, lpFileOffsetHigh, lpFileOffsetLow, dwNumberOfBytesToMap);
		}
	}
}
