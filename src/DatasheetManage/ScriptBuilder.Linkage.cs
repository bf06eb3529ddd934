/*
 * Generates the source text of an ASHX handler for one linkage between a field and a linked field,
 * writes it under ProjectPath and logs the path to OutBuilder. The handler text is built in a
 * fixed order. First comes the header from ScriptSegment, then code that reads the request values,
 * then the segment from GetLinkageField, then code that returns a string in XML, then the footer.
 * The code after that segment reads a variable named <TblName>_<LinkFldName>_str, so the segment
 * has to produce it for the handler to compile.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// 生成页面内容
    /// </summary>
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// 生成联动效果字段用于返回值的ashx文件
        /// </summary>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldNode">字段节点</param>
        /// <param name="xml_Link_Field">联动字段节点</param>
        public static void Create_Linkage_Script(XmlNode tableNode,XmlNode fieldNode,XmlNode xml_Link_Field)
        {
            StringBuilder sbStr = new StringBuilder();
            sbStr.Append(ScriptSegment.CreateAshxFileHeader(tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_Linkage", DBConnType.None));
            sbStr.Append("          string " + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + " = context.Request[\"originalvalue\"];\r\n");
            //拼SQL字段值
            sbStr.Append("          string linkvalue = \"\";\r\n");
            // The generated loop splits linkvalue on commas and drops empty entries. It doubles
            // single quotes and wraps each item in quotes, so "a,b'c" becomes 'a','b''c'.
            sbStr.Append("          foreach(string _item in context.Request[\"linkvalue\"].Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            sbStr.Append("          {\r\n");
            sbStr.Append("              if (string.IsNullOrEmpty(linkvalue))\r\n");
            sbStr.Append("                  linkvalue = \"'\" + _item.Replace(\"'\", \"''\") + \"'\";\r\n");
            sbStr.Append("              else\r\n");
            sbStr.Append("                  linkvalue += \",'\" + _item.Replace(\"'\", \"''\") + \"'\";\r\n");
            sbStr.Append("          }\r\n");
            // If nothing survives the split, the generated code sets linkvalue to a pair of
            // quotes, so it is still a quoted list.
            sbStr.Append("          if (string.IsNullOrEmpty(linkvalue))\r\n");
            sbStr.Append("              linkvalue = \"''\";\r\n");
            // "edit" is passed as the mode. The segment lands after linkvalue is built and before
            // the XML response.
            sbStr.Append(ScriptSegment.GetLinkageField(tableNode, fieldNode, xml_Link_Field, "edit"));
            sbStr.Append("          //建立向客户端传送数据的xml对象\r\n");
            sbStr.Append("          XmlDocument xmldoc = new XmlDocument();\r\n");
            sbStr.Append("          xmldoc.LoadXml(\"<result/>\");\r\n");
            // The generated code adds the CDATA only when the string is non-empty, so an empty
            // result is sent as a bare <result/>.
            sbStr.Append("          if (!string.IsNullOrEmpty(" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str))\r\n");
            sbStr.Append("          {\r\n");
            sbStr.Append("              XmlCDataSection newCDATASection = xmldoc.CreateCDataSection(" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str);\r\n");
            sbStr.Append("              xmldoc.DocumentElement.AppendChild(newCDATASection);\r\n");
            sbStr.Append("          }\r\n");
            sbStr.Append("          context.Response.Write(xmldoc.OuterXml);\r\n");
            sbStr.Append(ScriptSegment.CreateAshxFileFooter());

            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_Linkage.ashx", sbStr.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_Linkage.ashx\r\n");
        }
    }
}
