/*
 * Turns a string into compact text and back: Compress gzips its UTF-16 bytes with Ionic.Zlib and
 * Base64-encodes the result, and Decompress reverses both steps. The gzip stream is disposed
 * before ToArray, so its remaining output is flushed into the buffer first.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Utilities;
using Ionic.Zlib;


namespace TELRELIN.Game
{
    public static class GovernmentEncoder
    {
        public static string Compress(string s)
        {
            using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(s)))
            {
                using (var batchStream = new MemoryStream())
                {
                    using (var deflateStream = new GZipStream(batchStream, CompressionMode.Compress))
                        StreamExtended.CopyTo(ms, deflateStream);
                    return Convert.ToBase64String(batchStream.ToArray());
                }
            }
        }

        public static string Decompress(string s)
        {
            // Input that is not valid Base64 makes Convert.FromBase64String throw FormatException.
            using (var ms = new MemoryStream(Convert.FromBase64String(s)))
            {
                using (var originalStream = new MemoryStream())
                {
                    using (var deflateStream = new GZipStream(ms, CompressionMode.Decompress))
                        StreamExtended.CopyTo(deflateStream, originalStream);
                    return Encoding.Unicode.GetString(originalStream.ToArray());
                }
            }
        }
    }
}
