using System.IO;

namespace ObjectRepository.Common.Misc
{
	/// <summary>
	/// Helper class for stream-based operations.
	/// </summary>
	public static class StreamUtil
	{
		/// <summary>
		/// Trims the padding part of the stream.
		/// </summary>
		/// <param name="stream"></param>
		public static void TrimLeft(this MemoryStream stream)
		{
			byte[] buffer = stream.GetBuffer();
			if (buffer == null) throw new System.ArgumentException("stream must expose buffer");
			if (!stream.CanSeek || !stream.CanWrite) throw new System.ArgumentException("stream must be seek- and writeable");
			// The unread bytes move to the front and the stream shrinks to them. For example,
			// Length 10 and Position 4 move 6 bytes and leave Length 6 at Position 0.
			if (stream.Position > 0)
			{
				int newLength = (int)(stream.Length - stream.Position);
				System.Buffer.BlockCopy(buffer, (int)stream.Position, buffer, 0, newLength);
				stream.Seek(0, SeekOrigin.Begin);
				stream.SetLength(newLength);
			}
		}

		/// <summary>
		/// Reads the binary representation of a fixed number of bytes from the stream.
		/// </summary>
		/// <param name="reader">The stream reader instance.</param>
		/// <param name="count">The number of bytes to read.</param>
		/// <returns>The resulting buffer.</returns>
		public static byte[] ReadBytesExactly(this BinaryReader reader, int count)
		{
			// BinaryReader.ReadBytes returns fewer bytes at the end of a stream instead of
			// throwing, so the length is checked first. The base stream must support Length.
			long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
			if (remaining < count) throw new System.IO.IOException("not enough bytes left");
			return reader.ReadBytes(count);
		}
	}
}
