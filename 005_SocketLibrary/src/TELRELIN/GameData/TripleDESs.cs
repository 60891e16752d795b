/*
 * Wraps 3DES so that a plain string can act as the key. KeyIV hashes the string with MD5 and
 * spreads the 16-byte digest over a 24-byte key and an 8-byte IV. Encrypt and Decrypt both push
 * the whole input through a CryptoStream into memory. Equal strings always give equal Key and IV,
 * which lets data encrypted by one instance be decrypted by another.
 */
namespace TELRELIN.GameData
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// 3DES对象。
    /// </summary>
    public class TripleDESs
    {
        private readonly TripleDESCryptoServiceProvider Provider;

        /// <summary>
        /// 获得密钥序列。
        /// </summary>
        public byte[] Key { get; private set; }

        /// <summary>
        /// 获得偏移量序列。
        /// </summary>
        public byte[] IV { get; private set; }

        /// <summary>
        /// 对象构造函数。
        /// </summary>
        /// <param name="cipher">解密码。</param>
        public TripleDESs(string cipher)
        {
            KeyIV keyiv = new KeyIV(cipher);
            Key = keyiv.Key;
            IV = keyiv.IV;
            // The provider's own generated key and IV are never used, because Encrypt and Decrypt
            // pass Key and IV explicitly; the provider's default CBC mode and PKCS7 padding apply.
            Provider = new TripleDESCryptoServiceProvider();
        }

        /// <summary>
        /// 解密处理。
        /// </summary>
        /// <param name="bytes">源数据字节序列。</param>
        /// <returns>字节序列。</returns>
        public byte[] Decrypt(byte[] bytes)
        {
            return Transform(bytes, Provider.CreateDecryptor(Key, IV));
        }

        /// <summary>
        /// 加密处理。
        /// </summary>
        /// <param name="bytes">源数据字节序列。</param>
        /// <returns>字节序列。</returns>
        public byte[] Encrypt(byte[] bytes)
        {
            return Transform(bytes, Provider.CreateEncryptor(Key, IV));
        }

        /// <summary>
        /// Writes the whole input in one call and returns the buffered result; a null input throws
        /// at input.Length.
        /// </summary>
        private byte[] Transform(byte[] input, ICryptoTransform cryptoTransform)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(input, 0, input.Length);
                    // FlushFinalBlock emits the last padded block, and without it the tail would
                    // be missing from the buffer. With PKCS7, encryption rounds up to the next
                    // multiple of 8: 20 bytes become 24, 16 become 24, and an empty input becomes
                    // 8.
                    cryptoStream.FlushFinalBlock();
                    memoryStream.Position = 0L;
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// 密钥与偏移量。
        /// </summary>
        public struct KeyIV
        {
            /// <summary>
            /// 密钥。
            /// </summary>
            public readonly byte[] Key;

            /// <summary>
            /// 偏移量。
            /// </summary>
            public readonly byte[] IV;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="keyString">密钥字符串。</param>
            public KeyIV(string keyString)
            {
                Key = new byte[24];
                IV = new byte[8];
                var data = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(keyString));
                // Digest bytes 0-15 fill Key[0..15], which are the first two 8-byte subkeys.
                Buffer.BlockCopy(data, 0, Key, 0, 16);
                // Digest bytes 0-7 are copied again into Key[16..23], so the third subkey repeats
                // the first.
                Buffer.BlockCopy(data, 0, Key, 16, 8);
                // IV takes digest bytes 8-15, the same bytes as the second subkey.
                Buffer.BlockCopy(data, 8, IV, 0, 8);
            }
        }
    }
}
