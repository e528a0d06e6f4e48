/*
 * Adds a Stream.CopyTo extension that copies in 16 KB chunks until Read returns 0.
 */
using System.IO;

namespace System
{
    public static class StreamExtensions
	{
		public static void CopyTo(this Stream input, Stream output)
		{
			byte[] buffer = new byte[16 * 1024]; // Fairly arbitrary size
			int bytesRead;

			while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				// Only the bytes actually read are written, so a short final read copies
				// correctly. The output is neither flushed nor repositioned.
				output.Write(buffer, 0, bytesRead);
			}
		}
	}
}
