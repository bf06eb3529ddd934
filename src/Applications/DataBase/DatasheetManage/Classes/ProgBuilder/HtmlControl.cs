/*
 * Renders one HTML element as text from a tag name, an attribute dictionary and the child segments
 * inherited from Segment. ToString writes an open and close tag around the children when there are
 * any, and a self-closing tag otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ProgBuilder
{
    /// <summary>
    /// 足以生成任何Tag------这就是本模块的强大所在
    /// </summary>
    public class HtmlControl : Segment
    {
        private string tag;
        private Dictionary<string, string> attrs;

        /// <summary>
        /// 空Tag
        /// </summary>
        public HtmlControl()
            : this(string.Empty, new Dictionary<string, string>())
        { }
        /// <summary>
        /// 有一个Tag
        /// </summary>
        /// <param name="Tag"></param>
        public HtmlControl(string Tag)
            : this(Tag, new Dictionary<string, string>())
        { }
        /// <summary>
        /// 有一个Tag和它的属性
        /// </summary>
        /// <param name="Tag"></param>
        /// <param name="Attributes"></param>
        public HtmlControl(string Tag, Dictionary<string, string> Attributes)
        {
            // The dictionary reference is stored as given, not copied, so later changes by the
            // caller show up in the output.
            this.Tag = Tag;
            this.Attributes = Attributes;
        }

        /// <summary>
        /// Html tag
        /// </summary>
        public virtual string Tag { get { return tag; } set { tag = value; } }
        /// <summary>
        /// Html tag中的属性
        /// </summary>
        /// <remarks>
        /// Dictionary是泛型的Key-Value对
        /// </remarks>
        public Dictionary<string, string> Attributes { get { return attrs; } set { attrs = value; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // An Href with Indent "" holding one Img renders as its <a ...> line, the img line
            // indented one tab, then </a>; with no children it would be <a ... />.
            if (Segments.Count > 0)     // 如果此Contron还包含着其他对象
            {
                sb.Append(Indent + "<" + Tag);
                foreach (KeyValuePair<string, string> pair in Attributes)
                {
                    // Attributes are written in the dictionary's enumeration order, each as
                    // key="value" with the value inserted verbatim.
                    sb.Append(" " + pair.Key + "=\"" + pair.Value + "\"");
                }
                sb.Append(">\r\n");     // 添加换行符
                sb.Append(base.ToString()); // 所有包含的对象加上此Tab生成的html文本
                sb.Append(Indent + "</" + Tag + ">\r\n");
            }
            else     // 否则，例如生成  <input/>
            {
                sb.Append(Indent + "<" + Tag);
                foreach (KeyValuePair<string, string> pair in Attributes)
                {
                    sb.Append(" " + pair.Key + "=\"" + pair.Value + "\"");
                }
                sb.Append(" />\r\n");
            }
            return sb.ToString();
        }
    }
}
