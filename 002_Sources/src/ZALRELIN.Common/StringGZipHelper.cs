/*
 * Compresses bytes with GZip and decompresses them back, with string wrappers that encode text
 * with a caller-given Encoding and carry the compressed bytes as Base64. CompressString and
 * DecompressString reverse each other only when both use the same Encoding. Errors inside the two
 * byte methods are rethrown as a plain Exception that keeps only the original message.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ZALRELIN.Common
{
    public static class StringGZipHelper
    {
        public static string CompressString(string str, Encoding encoding)
        {
            var result = "";
            var inputData = encoding.GetBytes(str);
            var bytes = Compress(inputData);
            // The result is Base64 of the compressed bytes, not of the original text.
            result = Convert.ToBase64String(bytes);

            return result;
        }

        /// <summary>
        /// 压缩字节数组
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns>压缩后的字节数组</returns>
        public static byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen true keeps ms usable after the GZip stream closes. The Close must come
                // before ms.Length is read, because closing writes the final compressed block and
                // the GZip footer.
                GZipStream gzipStream = new GZipStream(ms, CompressionMode.Compress, true);
                gzipStream.Write(data, 0, data.Length);
                gzipStream.Close();
                byte[] result = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(result, 0, result.Length);
                ms.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 解压GZIP格式字符串
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <returns>解压后的字符串</returns>
        public static string DecompressString(string str, Encoding encoding)
        {
            var result = "";
            // Base64 decoding runs outside Decompress's try block, so malformed input surfaces as
            // a FormatException rather than the rethrown Exception.
            var decData = Convert.FromBase64String(str); 
            var depBytes = Decompress(decData);
            result = encoding.GetString(depBytes);

            return result;
        }

        /// <summary>
        /// 解压字节数组
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns>解压后的字节数组</returns>
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                var gzipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream outputStream = new MemoryStream();
                byte[] bytes = new byte[4096];
                while (true)
                {
                    // Read returns 0 at the end of the compressed data; the 4096-byte buffer only
                    // bounds each copy, not the total output size.
                    int n = gzipStream.Read(bytes, 0, bytes.Length);
                    if (n <= 0)
                        break;
                    outputStream.Write(bytes, 0, n);
                }
                gzipStream.Close();
                ms.Close();

                outputStream.Position = 0;
                bytes = outputStream.ToArray();
                outputStream.Close();
                return bytes;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
