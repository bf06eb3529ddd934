/*
 * Builds, as text, the paging and table-jump parts of a generated list page: server-side <% %>
 * blocks and client-side JavaScript for a pop-up table menu. CreateNavigatorHead emits the
 * page-break setup through ScriptSegment.CreatePageBreak. CreateNavigatorBegin opens a loop over
 * the current page's rows, and CreateNavigatorEnd must close it later. CreateNavigatorBody prints
 * StrPage. CreateTblNavigatorData writes the tables_land data island whose table entries the
 * showMenu script reads. Every method prefixes its output with the indentation from
 * BaseFuncLib.CreateTabs(tabs).
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// 生成导航条的类
    /// 导航条主要是指包含前一页、后一页、首页、尾页以及页面、记录条数和跳转控件的部分。
    /// </summary>
    public static class NavigatorTool
    {
        #region 创建开始部分代码
        /// <summary>
        /// 创建开始部分代码，本部分代码包括以下部分：
        /// 1）变量声明
        /// 2）获取变量
        /// 3）对变量赋初值
        /// 4）创建总记录数变量
        /// 5）创建页数变量
        /// 6）进行页数检查
        /// 7）创建开始位置参数
        /// 8）创建临时页面数
        /// 9）获取数据库中的数据
        /// </summary>
        /// <param name="strScript_Name">页面名</param>
        /// <param name="strdtTableName">表名</param>
        /// <param name="strTableName">数据库表名</param>
        /// <param name="strPage_Size">每页显示的记录条数</param>
        /// <param name="tabs">空找数</param>
        /// <returns></returns>
        public static string CreateNavigatorHead(string strScript_Name, string strdtTableName, 
                                                 string strTableName, string strPage_Size, int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            StringBuilder strCode = new StringBuilder();
            int iPageSize = 0;
            // A page size that does not parse falls back to 10: "abc" or an empty string gives 10
            // and "20" gives 20; a parsed value is used as is, including 0 or a negative.
            if (!int.TryParse(strPage_Size, out iPageSize)) iPageSize = 10;   // 如果页面不是数字则选10
            strCode.Append(strTab + "<%\r\n");
            strCode.Append(strTab + "//设置记录集的页数和每页显示条数;\r\n");
            // back_page names the list page, e.g. script name Orders gives Orders_List.aspx.
            strCode.Append(strTab + "string back_page = \"" + strScript_Name + "_List.aspx\";\r\n");
            strCode.Append(strTab + "string pagesize = \"\";\r\n");
            strCode.Append(strTab + "string absolutepage = \"\";\r\n");
            // The third argument is emitted as code, not a value: for table name T it becomes a
            // call to CreateTransferField with "T_pagesize,T_absolutepage,Record,PageNum".
            // "StrPage" is the same name CreateNavigatorBody prints with <%=StrPage%>.
            strCode.Append(ScriptSegment.CreatePageBreak(strdtTableName, strScript_Name + "_List.aspx",
                                                         "DatasheetManage.ProgRunLib.CreateTransferField(\"" +
                                                         strTableName + "_pagesize," +
                                                         strTableName + "_absolutepage,Record,PageNum\")",
                                                         "StrPage", iPageSize.ToString(), strTableName, tabs));
            strCode.Append(strTab + "%>\r\n");
            return strCode.ToString();
        }
        #endregion

        #region 创建导航条的客户端函数
        /// <summary>
        /// 用于导航条的客户端函数
        /// </summary>
        /// <param name="tabs">空格数</param>
        /// <returns>用于导航条的客户端函数的脚本</returns>
        public static string CreateNavigatorBarControlClientScript(int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            // The emitted script shows the area_Navigation element only when the parent frame's
            // name, in any letter case, is not __body, and it does nothing if that element is
            // missing.
            return strTab + "if (parent.name.toLowerCase() != \"__body\")\r\n" +
                   strTab + "{\r\n" +
                   strTab + "\tvar nav = document.getElementById(\"area_Navigation\");\r\n" +
                   strTab + "\tif (nav)\r\n" +
                   strTab + "\t{\r\n" +
                   strTab + "\t\tnav.style.display = \"\";\r\n" +
                   strTab + "\t}\r\n" +
                   strTab + "}\r\n";
        }

        /// <summary>
        /// 用于导航条的客户端函数
        /// </summary>
        /// <param name="tabs">空格数</param>
        /// <returns>用于导航条的客户端函数的脚本</returns>
        public static string CreateNavigatorBarClientScript(int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            StringBuilder strCode = new StringBuilder();
            strCode.Append(strTab + "//用于导航条的函数\r\n");
            strCode.Append(strTab + "function showTableList()\r\n");
            strCode.Append(strTab + "{\r\n");
            // showTableList adds offsetTop and offsetLeft up the parentElement chain to get the
            // page position of Navigation_Table_Menu. It then opens the menu just below that
            // element, at its top plus its height.
            strCode.Append(strTab + "\tvar offsetTop = Navigation_Table_Menu.offsetTop;\r\n");
            strCode.Append(strTab + "\tvar tmpElement = Navigation_Table_Menu.parentElement;\r\n");
            strCode.Append(strTab + "\twhile (tmpElement)\r\n");
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\toffsetTop += tmpElement.offsetTop;\r\n");
            strCode.Append(strTab + "\t\ttmpElement = tmpElement.parentElement;\r\n");
            strCode.Append(strTab + "\t}\r\n");
            strCode.Append(strTab + "\tvar offsetLeft = Navigation_Table_Menu.offsetLeft;\r\n");
            strCode.Append(strTab + "\ttmpElement = Navigation_Table_Menu.parentElement;\r\n");
            strCode.Append(strTab + "\twhile (tmpElement)\r\n");
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\toffsetLeft += tmpElement.offsetLeft;\r\n");
            strCode.Append(strTab + "\t\ttmpElement = tmpElement.parentElement;\r\n");
            strCode.Append(strTab + "\t}\r\n");
            strCode.Append(strTab + "\tshowMenu(offsetTop + Navigation_Table_Menu.offsetHeight,offsetLeft);\r\n");
            strCode.Append(strTab + "\treturn false;\r\n");
            strCode.Append(strTab + "}\r\n");
            strCode.Append(strTab + "//用于导航条的函数\r\n");
            strCode.Append(strTab + "function showMenu(xY, sX)\r\n");
            strCode.Append(strTab + "{\r\n");
            strCode.Append(strTab + "\tvar tables_land = document.getElementById(\"tables_land\");\r\n");
            strCode.Append(strTab + "\tif (!tables_land)\r\n");
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\treturn;\r\n");
            strCode.Append(strTab + "\t}\r\n");
            // The menu entries are the table nodes of the tables_land island written by
            // CreateTblNavigatorData. This relies on Internet Explorer's XMLDocument property,
            // just as the script relies on attachEvent, removeNode and filter.
            strCode.Append(strTab + "\tvar xmldoc = tables_land.XMLDocument;\r\n");
            strCode.Append(strTab + "\tvar xmlMenu = xmldoc.selectNodes(\".//table\");\r\n");
            // Called as a plain function, this is the window, so tmpMenu and closeMenu live as
            // globals; that lets closeMenu find the menu from a previous call and remove it before
            // a new one is built.
            strCode.Append(strTab + "\tthis.tmpMenu = null;\r\n");
            strCode.Append(strTab + "\tthis.closeMenu = function() {\r\n");
            strCode.Append(strTab + "\t\tif(tmpMenu != null)\r\n");
            strCode.Append(strTab + "\t\t{\r\n");
            strCode.Append(strTab + "\t\t\tdocument.body.detachEvent(\"onmouseup\",closeMenu);\r\n");
            strCode.Append(strTab + "\t\t\ttmpMenu.List.removeNode(true);\r\n");
            strCode.Append(strTab + "\t\t\ttmpMenu.removeNode(true);\r\n");
            strCode.Append(strTab + "\t\t\ttmpMenu = null;\r\n");
            strCode.Append(strTab + "\t\t}\r\n");
            strCode.Append(strTab + "\t}\r\n");
            strCode.Append(strTab + "\tthis.closeMenu();\r\n");
            // Rows are the number of 24-pixel rows that fit below xY, capped at the table count,
            // and columns are whatever is then needed: client height 500 and xY 20 give 20 rows,
            // and 45 tables then give 3 columns.
            strCode.Append(strTab + "\tvar MaxTR = Math.floor((document.body.clientHeight - xY) / 24);\r\n");
            strCode.Append(strTab + "\tvar tmpMenu1 = window.document.createElement(\"table\");\r\n");
            strCode.Append(strTab + "\ttmpMenu1.cellPadding = 0;\r\n");
            strCode.Append(strTab + "\ttmpMenu1.cellSpacing = 0;\r\n");
            strCode.Append(strTab + "\ttmpMenu1.border = 0;\r\n");
            strCode.Append(strTab + "\ttmpMenu1.style.margin = \"2px\";\r\n");
            strCode.Append(strTab + "\ttmpMenu1.style.position = \"absolute\";\r\n");
            strCode.Append(strTab + "\ttmpMenu1.style.zIndex = \"11\";\r\n");
            strCode.Append(strTab + "\ttmpMenu1.style.top = xY;\r\n");
            strCode.Append(strTab + "\ttmpMenu1.style.left = sX;\r\n");
            strCode.Append(strTab + "\tif(MaxTR > xmlMenu.length)\r\n");
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\tMaxTR = xmlMenu.length;\r\n");
            strCode.Append(strTab + "\t}\r\n");
            strCode.Append(strTab + "\tMaxTD = Math.ceil(xmlMenu.length / MaxTR);\r\n");
            strCode.Append(strTab + "\tM = 0;\r\n");
            // Cells are filled row by row, so 45 tables in 20 rows of 3 fill rows 0 to 14 and
            // leave rows 15 to 19 empty; with no tables MaxTR becomes 0 and no rows are built.
            strCode.Append(strTab + "\tfor(var i = 0; i < MaxTR; i++)\r\n");
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\tvar tmpRow = tmpMenu1.insertRow(i);\r\n");
            strCode.Append(strTab + "\t\tfor(var j = 0; j < MaxTD; j++)\r\n");
            strCode.Append(strTab + "\t\t{\r\n");
            strCode.Append(strTab + "\t\t\tvar tmpCell = tmpRow.insertCell(j);\r\n");
            strCode.Append(strTab + "\t\t\tif(M < xmlMenu.length)\r\n");
            strCode.Append(strTab + "\t\t\t{\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.color = \"Black\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.height = \"23px\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.padding = \"1px 4px 1px 5px\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.borderStyle = \"none\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.borderWidth = \"1px\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.borderColor = \"Black\";\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.style.cursor = \"default\";\r\n");
            // On hover the border turns solid at 1px and the padding shrinks by 1px on each side,
            // so the cell keeps the same outer size.
            strCode.Append(strTab + "\t\t\t\ttmpCell.onmouseover = function() {\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.backgroundColor = \"#b6bdd2\";\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.padding = \"0px 3px 0px 4px\";\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.borderStyle = \"solid\";\r\n");
            strCode.Append(strTab + "\t\t\t\t}\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.onmouseout = function() {\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.backgroundColor = \"\";\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.padding = \"1px 4px 1px 5px\";\r\n");
            strCode.Append(strTab + "\t\t\t\t\tthis.style.borderStyle = \"none\";\r\n");
            strCode.Append(strTab + "\t\t\t\t}\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.innerHTML = xmlMenu[M].getAttribute(\"caption\");\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.page = xmlMenu[M].getAttribute(\"page\");\r\n");
            strCode.Append(strTab + "\t\t\t\ttmpCell.onmousedown = function() {\r\n");
            // A button value of 1 is the left button in the legacy IE event model; the menu is
            // closed before navigating to the cell's page attribute.
            strCode.Append(strTab + "\t\t\t\t\tif(event.button == 1)\r\n");
            strCode.Append(strTab + "\t\t\t\t\t{\r\n");
            strCode.Append(strTab + "\t\t\t\t\t\tcloseMenu();\r\n");
            strCode.Append(strTab + "\t\t\t\t\t\tlocation.href = this.page;\r\n");
            strCode.Append(strTab + "\t\t\t\t\t}\r\n");
            strCode.Append(strTab + "\t\t\t\t}\r\n");
            strCode.Append(strTab + "\t\t\t\tM++;\r\n");
            strCode.Append(strTab + "\t\t\t}\r\n");
            strCode.Append(strTab + "\t\t}\r\n");
            strCode.Append(strTab + "\t}\r\n");
            strCode.Append(strTab + "\tdocument.body.appendChild(tmpMenu1);\r\n");
            // An iframe sits one layer under the table (z-index 10 against 11). It is 4px larger
            // to cover the table's 2px margin and carries the shadow and transparency. Its List
            // property links the table, so closeMenu removes both.
            strCode.Append(strTab + "\tthis.tmpMenu = window.document.createElement(\"iframe\");\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.scrolling = \"no\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.frameBorder = 0;\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.top = tmpMenu1.style.top;\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.left = tmpMenu1.style.left;\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.width = tmpMenu1.offsetWidth + 4;\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.height = tmpMenu1.offsetHeight + 4;\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.position = \"absolute\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.border = \"1px solid #000000\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.overflow = \"hidden\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.zIndex = \"10\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.style.filter = \"progid:DXImageTransform.Microsoft.Alpha(style=0,opacity=75) progid:DXImageTransform.Microsoft.DropShadow(color=Silver,offX=3,offY=3,positives=true)\";\r\n");
            strCode.Append(strTab + "\tthis.tmpMenu.List = tmpMenu1;\r\n");
            strCode.Append(strTab + "\tdocument.body.appendChild(this.tmpMenu);\r\n");
            // Any later mouse-up on the body closes the menu, and closeMenu detaches this handler
            // again.
            strCode.Append(strTab + "\tdocument.body.attachEvent(\"onmouseup\",this.closeMenu);\r\n");
            strCode.Append(strTab + "}\r\n");
            return strCode.ToString();
        }
        #endregion

        #region 创建数据孤岛
        /// <summary>
        /// 创建数据孤岛
        /// </summary>
        /// <param name="tableNodeList">包含了数据库中所有表名的列表</param>
        /// <param name="tabs">空格数</param>
        /// <returns>数据孤岛的内容</returns>
        public static string CreateTblNavigatorData(XmlNodeList tableNodeList, int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            XmlDocument xmlDoc = new XmlDocument();
            // The wrapper carries id and name tables_land, the id the showMenu script looks up.
            xmlDoc.LoadXml("<xml id=\"tables_land\" name=\"tables_land\"><tables/></xml>");
            XmlNode tablesNode = xmlDoc.SelectSingleNode("/xml/tables");
            for (int i = 0; i < tableNodeList.Count; i++)
            {
                XmlNode tmpNode = tableNodeList.Item(i);
                XmlElement newElement = xmlDoc.CreateElement("table");
                // Each source node needs TblName and TblCaption attributes, or .Value throws a
                // NullReferenceException; TblName Orders gives id and name Orders and page
                // Orders_List.aspx.
                newElement.SetAttribute("id", tmpNode.Attributes["TblName"].Value);
                newElement.SetAttribute("name", tmpNode.Attributes["TblName"].Value);
                newElement.SetAttribute("caption", tmpNode.Attributes["TblCaption"].Value);
                newElement.SetAttribute("page", tmpNode.Attributes["TblName"].Value + "_List.aspx");
                tablesNode.AppendChild(newElement);
            }
            // OuterXml is a single line, so strTab indents only its start; an empty node list
            // yields just an empty tables element.
            return strTab + xmlDoc.OuterXml;
        }
        #endregion

        #region 具体创建导航条
        /// <summary>
        /// 具体创建导航条开始部分
        /// </summary>
        /// <param name="strdtTableName">记录集名</param>
        /// <param name="tabs">空格数</param>
        /// <returns></returns>
        public static string CreateNavigatorBegin(string strdtTableName, int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            StringBuilder strCode = new StringBuilder();
            strCode.Append(strTab + "\t<%\r\n");
            // The emitted loop reads Record, iStartPosition and iNum, which the generated page
            // must declare earlier. It walks at most Record rows from iStartPosition and breaks at
            // the end of the data: start 20, Record 10 and iNum 25 give rows 20 to 24.
            strCode.Append(strTab + "\tfor (int intRecord = 1; intRecord <= Record; intRecord++)\r\n");
            // This brace stays open: per-row markup follows the block, and CreateNavigatorEnd
            // supplies the closing brace.
            strCode.Append(strTab + "\t{\r\n");
            strCode.Append(strTab + "\t\tif ((iStartPosition + intRecord) > iNum) break;\r\n");
            strCode.Append(strTab + "\t\tDataRow drCurr = " + strdtTableName + ".Rows[iStartPosition + intRecord - 1];\r\n");
            strCode.Append(strTab + "\t%>\r\n");
            return strCode.ToString();
        }

        /// <summary>
        /// 具体创建导航条结束部分
        /// </summary>
        /// <returns></returns>
        public static string CreateNavigatorEnd(int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            // The doubled braces in the format string print one closing brace, ending the loop
            // opened by CreateNavigatorBegin.
            return string.Format("<%\r\n{0}   }}%>\r\n", strTab);
        }

        /// <summary>
        /// 具体创建导航条主体部分
        /// </summary>
        /// <param name="strScriptName">页面名</param>
        /// <param name="strTableName">表名</param>
        /// <param name="tabs">空格</param>
        /// <returns></returns>
        public static string CreateNavigatorBody(string strScriptName, string strTableName, int tabs)
        {
            string strTab = BaseFuncLib.CreateTabs(tabs);
            // Prints StrPage, the name handed to CreatePageBreak in CreateNavigatorHead.
            return strTab + "<%=StrPage%>\r\n";
        }
        #endregion

    }
}
