/*
 * Base of the ProgBuilder render tree: each node holds child segments and an indent, and rendering
 * walks the children depth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ProgBuilder
{
    public abstract class Segment
    {
        public Segment()
        {
            Segments = new List<Segment>();
        }
        /// <summary>
        /// 作用到当前tag的空格
        /// </summary>
        /// <remarks>
        /// 只有用到<seealso cref="System.Object.ToString"/>时才会启作用
        /// </remarks>
        public string Indent { get; set; }
        /// <summary>
        /// 位于当前tag之间的Tag，或者文本
        /// </summary>
        /// <remarks>
        /// 例如：
        /// <para>
        /// <a><img "asdfasd"/></a>
        /// </para>
        /// 那么，img就是a的Segment。
        /// </remarks>
        public virtual List<Segment> Segments { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Segment seg in Segments)
            {
                // A parent overwrites each child's Indent on every render, so a root with null
                // Indent gives its children one tab and its grandchildren two.
                seg.Indent = Indent + "\t";     // 所有内部文本都需要缩进一个tab
                sb.Append(seg.ToString());
            }
            return sb.ToString();
        }
    }
}
