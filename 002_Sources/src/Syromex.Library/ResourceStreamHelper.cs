using System;
using System.IO;
using System.Text;
using System.IO.Compression;
using System.Security;
using System.Security.Cryptography;
using System.Reflection;
using System.Globalization;

namespace Syromex.Library
{
	// ---------------------------------------------------------------------------
	//  Description:    Helper class for accessing the resource stream
	//
	internal class ResourceStreamHelper
	{
		private static readonly object SyncRoot = new object();
		private static readonly MemoryStream DecryptedStream = new MemoryStream(0);
		private static readonly MemoryStream InflatedStream = new MemoryStream(0);

		private static string GetAssemblyName(Assembly assembly)
		{
			string name = assembly.FullName;
			int index = name.IndexOf(',');
			if (index >= 0)
			{
				name = name.Substring(0, index);
			}
			return name;
		}

		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string name = assembly.FullName;
				int index = name.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = name.IndexOf("publickeytoken=");
				}
				if (index < 0)
				{
					return null;
				}
				index += 15;
				if (name[index] == 'n' || name[index] == 'N')
				{
					return null;
				}
				string token = name.Substring(index, 16);
				long value = long.Parse(token, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(value);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] ReadResource(Stream stream)
		{
			lock (SyncRoot)
			{
				return DecodeResource(97L, stream);
			}
		}

		internal static byte[] ReadResource(long key, Stream stream)
		{
			try
			{
				return ReadResource(stream);
			}
			catch (HostProtectionException)
			{
				return DecodeResource(97L, stream);
			}
		}

		internal static byte[] DecodeResource(long key, Stream stream)
		{
			Stream source = stream;
			MemoryStream result = null;
			ushort flags = (ushort)stream.ReadByte();
			flags = (ushort)~flags;
			for (int i = 1; i < 4; i++)
			{
				stream.ReadByte();
			}

			if ((flags & 2) != 0)
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				stream.Read(iv, 0, 8);
				des.IV = iv;
				byte[] keyBytes = new byte[8];
				stream.Read(keyBytes, 0, 8);
				bool emptyKey = true;
				foreach (byte b in keyBytes)
				{
					if (b != 0)
					{
						emptyKey = false;
						break;
					}
				}
				if (emptyKey)
				{
					keyBytes = GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				des.Key = keyBytes;
				DecryptedStream.SetLength(0L);
				DecryptedStream.Position = 0L;
				ICryptoTransform decryptor = des.CreateDecryptor();
				int blockSize = decryptor.InputBlockSize;
				byte[] output = new byte[decryptor.OutputBlockSize];
				byte[] input = new byte[decryptor.InputBlockSize];
				int position = (int)stream.Position;
				for (; position + blockSize < stream.Length; position += blockSize)
				{
					stream.Read(input, 0, blockSize);
					int written = decryptor.TransformBlock(input, 0, blockSize, output, 0);
					DecryptedStream.Write(output, 0, written);
				}
				stream.Read(input, 0, (int)(stream.Length - position));
				byte[] last = decryptor.TransformFinalBlock(input, 0, (int)(stream.Length - position));
				DecryptedStream.Write(last, 0, last.Length);
				source = DecryptedStream;
				source.Position = 0L;
				result = DecryptedStream;
			}

			if ((flags & 8) != 0)
			{
				try
				{
					InflatedStream.SetLength(0L);
					InflatedStream.Position = 0L;
					DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);
					int bufferSize = 1000;
					byte[] buffer = new byte[bufferSize];
					int read;
					do
					{
						read = inflater.Read(buffer, 0, bufferSize);
						if (read > 0)
						{
							InflatedStream.Write(buffer, 0, read);
						}
					} while (read >= bufferSize);
					result = InflatedStream;
				}
				catch (Exception)
				{
				}
			}

			if (result != null)
			{
				return result.ToArray();
			}

			byte[] data = new byte[stream.Length - stream.Position];
			stream.Read(data, 0, data.Length);
			return data;
		}
	} // class ResourceStreamHelper
} // namespace Syromex.Library
