using System;
using System.Collections.Generic;
using System.Text;

namespace JALSALIA.Common
{
    /// <summary>
    /// Guid 处理类
    /// GUID（仅用于新记录）(36)
    ///</summary>
    public abstract class ID
    {

        public const int IdLength = 36;
        public static readonly Guid Empty = Guid.Empty;

        /// <summary>
        /// 获取一个新 ID
        ///</summary>
        public static Guid NewID()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// 通过字符串获取一个 ID
        ///</summary>
        public static Guid GetIdByString(string id)
        {
            return new Guid(id);
        }

        /// <summary>
        /// 通过父目录路径获取直接上级
        ///</summary>
        public static Guid GetParentIdByParent(string parent)
        {
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                return new Guid(parent.Substring(parent.Length - IdLength));
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 通过父目录路径获取第一级
        ///</summary>
        public static Guid GetRootIdByParent(string parent)
        {
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                return new Guid(parent.Substring(0, IdLength));
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 通过父目录路径获取ID集合，由第一级往后
        ///</summary>
        public static Guid[] GetIdArrayByParent(string parent)
        {
            List<Guid> list = new List<Guid>();
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                for (int i = 0; i < parent.Length; i += IdLength)
                {
                    list.Add(new Guid(parent.Substring(i, IdLength)));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 通过ID集合获取父级
        ///</summary>
        public static string GetParentById(Guid[] id)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Guid gid in id)
            {
                sb.Append(gid.ToString());
            }
            return sb.ToString();
        }


        /// <summary>
        /// 通过字符串数组获取一个 ID 数组
        ///</summary>
        public static Guid[] GetIdArrayByStringArray(string[] id)
        {
            List<Guid> reslut = new List<Guid>();
            foreach (string sid in id)
            {
                reslut.Add(new Guid(sid));
            }
            return reslut.ToArray();
        }

        /// <summary>
        /// 通过字符串数组获取一个 ID 数组
        ///</summary>
        public static string[] GetStringArrayByIdArray(Guid[] id)
        {
            List<string> reslut = new List<string>();
            foreach (Guid sid in id)
            {
                reslut.Add(sid.ToString());
            }
            return reslut.ToArray();
        }
    }
}
