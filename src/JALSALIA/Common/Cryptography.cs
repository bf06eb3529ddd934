/*
 * Encrypts and decrypts UTF-8 text with TripleDES, using the MD5 hash of a key string as the key
 * and Base64 for the ciphertext. Encrypto and Decrypto must be given the same key string, and each
 * call builds a fresh provider. Separately, it converts bytes to and from uppercase hex strings.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace JALSALIA.Common
{
    /// <summary>
    /// 以字符串密钥加密、解密文本（3DES，密钥取其 MD5），以及字节与十六进制字符串的转换
    /// </summary>
    public static class Cryptography
    {
        /// <summary>
        /// 加密文本，返回 Base64 字符串
        /// </summary>
        public static string Encrypto(string Text, string Key)
        {
            // The text is UTF-8 encoded, the same encoding that Decrypto uses to turn the result
            // back into a string.
            byte[] data = Encoding.UTF8.GetBytes(Text);
            using (ICryptoTransform transform = CreateProvider(Key).CreateEncryptor())
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 解密 Encrypto 返回的 Base64 字符串
        /// </summary>
        public static string Decrypto(string Text, string Key)
        {
            // Input that is not Base64 throws FormatException. A wrong key usually fails on
            // padding with CryptographicException.
            byte[] data = Convert.FromBase64String(Text);
            using (ICryptoTransform transform = CreateProvider(Key).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static TripleDESCryptoServiceProvider CreateProvider(string Key)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            // MD5 yields 16 bytes, which TripleDES accepts as a two-part key.
            des.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Key));
            // ECB uses no IV, so nothing besides the key has to be stored, and the same text with
            // the same key always encrypts to the same Base64.
            des.Mode = CipherMode.ECB;
            return des;
        }

        /// <summary>
        /// 字节转十六进制字符串
        /// </summary>
        public static string GetStringByByte(byte[] Bytes)
        {
            // BitConverter produces "0A-1B"; removing the dashes gives "0A1B".
            return BitConverter.ToString(Bytes).Replace("-", "");
        }

        /// <summary>
        /// 十六进制字符串转字节
        /// </summary>
        public static byte[] GetByteByString(string Text)
        {
            // An odd trailing character is ignored. For example, "0A1" yields the single byte
            // 0x0A.
            byte[] bytes = new byte[Text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Any pair that is not hex throws FormatException.
                bytes[i] = Convert.ToByte(Text.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
