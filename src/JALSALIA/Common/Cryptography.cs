/*
 * Encrypts and decrypts text with Triple DES under a key derived from a passphrase, and converts
 * bytes to and from hexadecimal. Encrypto and Decrypto both build their cipher object through
 * CreateProvider, so the same passphrase always yields the same key. Decrypto splits the IV back
 * off at the block size.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace JALSALIA.Common
{
    /// <summary>
    /// 以字符串密钥加密、解密文本（3DES CBC，密钥取其 MD5，每次加密另取随机的初始向量，置于密文之前），以及字节与十六进制字符串的转换
    /// </summary>
    public static class Cryptography
    {
        /// <summary>
        /// 加密文本，返回 Base64 字符串
        /// </summary>
        public static string Encrypto(string Text, string Key)
        {
            byte[] data = Encoding.UTF8.GetBytes(Text);
            TripleDESCryptoServiceProvider des = CreateProvider(Key);
            using (ICryptoTransform transform = des.CreateEncryptor())
            {
                // The provider's default PKCS7 padding makes the ciphertext a multiple of 8 bytes,
                // at least 8 even for empty text.
                byte[] cipher = transform.TransformFinalBlock(data, 0, data.Length);
                byte[] result = new byte[des.IV.Length + cipher.Length];
                des.IV.CopyTo(result, 0);
                cipher.CopyTo(result, des.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// 解密 Encrypto 返回的 Base64 字符串
        /// </summary>
        public static string Decrypto(string Text, string Key)
        {
            byte[] data = Convert.FromBase64String(Text);
            TripleDESCryptoServiceProvider des = CreateProvider(Key);
            // BlockSize is 64 bits, so the first 8 bytes are the IV and the rest is ciphertext;
            // input shorter than 8 bytes makes Array.Copy throw.
            byte[] iv = new byte[des.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            using (ICryptoTransform transform = des.CreateDecryptor(des.Key, iv))
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
            }
        }

        private static TripleDESCryptoServiceProvider CreateProvider(string Key)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            // MD5 yields 16 bytes, which Triple DES accepts as a two-part key; the IV is left
            // unset, so each provider gets its own random one.
            des.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Key));
            des.Mode = CipherMode.CBC;
            return des;
        }

        /// <summary>
        /// 字节转十六进制字符串
        /// </summary>
        public static string GetStringByByte(byte[] Bytes)
        {
            return BitConverter.ToString(Bytes).Replace("-", "");
        }

        /// <summary>
        /// 十六进制字符串转字节
        /// </summary>
        public static byte[] GetByteByString(string Text)
        {
            // Each pair of characters becomes one byte, e.g. "0AFF" gives 0x0A, 0xFF; with an odd
            // length the last character is ignored.
            byte[] bytes = new byte[Text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(Text.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
