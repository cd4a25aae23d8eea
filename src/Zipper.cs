/*
 * Decompresses GZip bytes by reading 4096-byte chunks into a memory stream until Read returns
 * zero, then returns everything collected as one array.
 */
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System;

[Serializable]
public struct Zipper {
	public static byte[] UnzipBytes(byte[]	compbytes){
		var inStream = new MemoryStream(compbytes);
		var zipStream = new GZipInputStream(inStream);
		byte[] buffer = new byte[4096];
		using (MemoryStream data = new MemoryStream())
		{
			int size;
			do
			{
				size = zipStream.Read(buffer, 0, 4096);
				if (size > 0) data.Write(buffer, 0, size);
			} while (size > 0);
			
			zipStream.Close();
			inStream.Close();
			return data.ToArray();
		}
	}
}
