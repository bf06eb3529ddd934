/*
 * Hex-string helpers around TripleDES: Encrypt3DES decodes a hex plaintext and a hex key with
 * Hexstr2Array, encrypts in ECB mode, and returns the ciphertext as uppercase hex via
 * ByteToHexStr.
 */
using System;
using JALSALIA.Users;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace JALSALIA.Extensions
{
    public class UserKeyHelper
    {
		public static string Encrypt3DES(string orig,string Symkey) 
		{
			byte [] orignal =Hexstr2Array(orig);
			byte [] key =Hexstr2Array(Symkey);
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            // The key must decode to a length TripleDES accepts, 16 or 24 bytes, or this setter
            // throws.
            DES.Key = key;
            DES.Mode = CipherMode.ECB;
            string cipherText="";
            // With the default PKCS7 padding the output is a whole number of 8-byte blocks, e.g. 8
            // input bytes give 16.
            byte[] testData1=DES.CreateEncryptor().TransformFinalBlock(orignal, 0, orignal.Length);
            cipherText =ByteToHexStr(testData1);
            return cipherText;
        }

        public static string Str2Hex(string strEncode)
        {
            string result = "";
            short c;
            char[] strchars = strEncode.ToCharArray();
            for (int i = 0; i < (strchars.Length); i++)
            {
                c = (short)strchars[i];
                // X2 pads to at least two digits: 'A' gives 41, but a character above 0xFF gives
                // four digits.
                result += c.ToString("X2");
            }
            return result; 
        }

        public static byte[] Hexstr2Array(string HexStr)
        {
            string BinStr = "0123456789ABCDEF";
            string UHexStr = HexStr.ToUpper();
            int len = UHexStr.Length;
            byte[] RetStr = new byte[len / 2];
            
            // An odd trailing digit is ignored. A character outside 0-9 and A-F gets -1 from
            // IndexOf; "G0" then sums to -16, and Convert.ToByte throws an OverflowException.
            for (int iIndex = 0; iIndex < len / 2; iIndex++)
            {
                int iNex, iTop;
                iNex = BinStr.IndexOf(UHexStr[iIndex * 2]);
                iTop = BinStr.IndexOf(UHexStr[iIndex * 2 + 1]);
                RetStr[iIndex] = Convert.ToByte(iNex * 16 + iTop);
            }

            return RetStr;


        }

        public static string ByteToHexStr(byte[] bytes)  
        {  
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }
    }
}
