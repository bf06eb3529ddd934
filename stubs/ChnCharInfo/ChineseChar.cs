// 替代品：ChnCharInfo.dll（Microsoft.International.Converters.PinYinConverter）中的 ChineseChar：
// 站点调用的成员。读音取自 Unihan 的 kMandarin，即 Debian 的 unicode-data 所带的
// （/usr/share/unicode/Unihan_Readings.txt.bz2）；读音 "zhāng" 写作 "zhang1"（声调为末位
// 数字，轻声为 5，ü 写作 v）。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        const string ReadingsFile = "/usr/share/unicode/Unihan_Readings.txt.bz2";
        static Dictionary<char, string[]> _Readings;

        public ChineseChar(char ch)
        {
            string[] readings;
            if (!Readings.TryGetValue(ch, out readings))
                throw new NotSupportedException("没有“" + ch + "”的读音");
            List<string> pinyins = new List<string>();
            foreach (string reading in readings) pinyins.Add(ToPinyin(reading));
            this.Pinyins = new ReadOnlyCollection<string>(pinyins);
        }

        /// <summary>读音：拼音加声调数字</summary>
        public ReadOnlyCollection<string> Pinyins { get; private set; }

        public static bool IsValidChar(char ch)
        {
            return Readings.ContainsKey(ch);
        }

        static string ToPinyin(string reading)
        {
            StringBuilder pinyin = new StringBuilder();
            int tone = 5;
            foreach (char c in reading.Normalize(NormalizationForm.FormD))
            {
                switch (c)
                {
                    case '\u0304': tone = 1; break;
                    case '\u0301': tone = 2; break;
                    case '\u030C': tone = 3; break;
                    case '\u0300': tone = 4; break;
                    case '\u0308': pinyin[pinyin.Length - 1] = 'v'; break;
                    default: pinyin.Append(c); break;
                }
            }
            // Pinyin here stays lowercase, as "zhang1", whereas the library's Pinyins are
            // uppercase, as "ZHANG1".
            return pinyin.Append(tone).ToString();
        }

        static Dictionary<char, string[]> Readings
        {
            get
            {
                if (_Readings == null)
                {
                    Dictionary<char, string[]> readings = new Dictionary<char, string[]>();
                    using (StreamReader reader = new StreamReader(new BZip2InputStream(File.OpenRead(ReadingsFile)), Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] fields = line.Split('\t');
                            if (fields.Length < 3 || fields[1] != "kMandarin") continue;
                            int code = int.Parse(fields[0].Substring(2), NumberStyles.HexNumber);
                            if (code <= 0xFFFF) readings[(char)code] = fields[2].Split(' ');
                        }
                    }
                    _Readings = readings;
                }
                return _Readings;
            }
        }
    }
}
