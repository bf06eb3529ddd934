/*
 * Generates C# source text that, inserted into a generated list page, renders one row of a table
 * as a node in an HTML tree view. Both methods read tree settings from the table XML node and pick
 * a link target through the project's DataBase node. They emit code that runs two SQL queries per
 * row: one fetches the row's children and one fetches the row itself joined to a link table for
 * its display text. The emitted code then sets a string variable named after the table and field
 * to HTML holding a connector image, a folder or file icon and a link, with images chosen by the
 * row's position among its siblings. GetTreeNView serves the paged top level and
 * GetTreeNExpandView serves rows loaded on expansion, and the emitted code depends on host
 * variables such as drCurr, objConn and the row counters being declared where it is inserted.
 */
using System;
using System.Data;
using System.Web;
using System.Xml;
using System.Text;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        /// <summary>
        /// Returns the emitted block as one string with CRLF line endings, each line indented by
        /// the tabs requested, except a few appended without it, which only changes layout. TblName
        /// and FldName are read directly, so an absent attribute on either node throws
        /// NullReferenceException here, while the other attributes go through GetAttributeValue.
        /// </summary>
        public static string GetTreeNView(XmlNode tableNode, XmlNode fieldNode, int tabs)
        {
            string buff;
            string txtBuff = "";
            string veBuff = "";
            string strURL = "";
            string strTblName;
            string strFldName;
            string strIndex;

            buff = BaseFuncLib.CreateTabs(tabs);

            strTblName = tableNode.Attributes["TblName"].Value;
            strFldName = fieldNode.Attributes["FldName"].Value;
            // The temp number becomes a suffix for strSQL<n>, rs_<n> and rsCurr_<n> in the emitted
            // code; two blocks placed in the same generated scope need different numbers or their
            // declarations collide.
            strIndex = BaseFuncLib.GetTempNumber();
            
            // Comma-separated names of the two host variables holding the parent and child keys,
            // passed to CreateTransferString in the expand call. Example: TblName Dept,
            // TblTreeParentFld ParentId and TblTreeChildFld Id give "Dept_ParentId,Dept_Id".
            txtBuff = string.Format("{0}_{1},{0}_{2}", strTblName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"));
            // Not a complete string: it closes the emitted string literal after the "?" of the
            // link URL, concatenates the two host variables, and leaves the template to reopen it.
            // With the same example it yields Dept_ParentId=" + Dept_ParentId + "&amp;Dept_Id=" +
            // Dept_Id, so the generated page must declare both variables; &amp; is used because
            // the result lands inside an HTML attribute.
            veBuff = string.Format("{0}_{1}=\" + {0}_{1} + \"&amp;{0}_{2}=\" + {0}_{2}", strTblName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"));

            // Looks up a Table node in the project's DataBase whose TblName matches
            // TblTreeNexusTbl, to decide which page the node's link opens.
            XmlNode dbNode = ScriptBuilder.ProjectNode.SelectSingleNode("./DataBase");
            XmlNodeList tableNodes = dbNode.SelectNodes("./Table[@TblName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "']");

            // The link targets the table's own Main page when the link table is this same table or
            // is not defined in the project, and the link table's Main page otherwise. Example:
            // TblName Dept with nexus Org that has a Table node gives Org_Main.aspx; nexus Dept or
            // an undefined name gives Dept_Main.aspx.
            if (strTblName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl")) || (tableNodes.Count == 0))
                strURL = strTblName + "_Main.aspx";
            else
                strURL = BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "_Main.aspx";


            StringBuilder sbScript = new StringBuilder();
            // Emits a marker comment naming table and field, then copies the current row's field
            // value into the host variable Tbl_Fld, which must already be declared.
            sbScript.Append(buff + "//" + strTblName + "_" + strFldName + "\r\n");
            sbScript.Append(buff + strTblName + "_" + strFldName + " = drCurr[\"" + strFldName + "\"].ToString();\r\n");
            // First query: rows of this table whose parent key equals the current row's child key,
            // that is its direct children, each joined to the link table for a display column.
            // Only the row count of rs_<n> is used later, to choose between an expandable folder
            // and a leaf. The key value is concatenated into the SQL at run time without quotes.
            sbScript.Append(buff + "string strSQL" + strIndex + " = \"select a.*,b."+BaseFuncLib.GetAttributeValue(tableNode,"TblTreeNexusChildTextFld")+" as display from " + strTblName + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            sbScript.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL{1});\r\n",buff,strIndex));


            // Reuses strSQL<n> without redeclaring it, now for a query returning the current row
            // itself joined to the link table. The emitted code reads
            // rsCurr_<n>.Rows[0]["display"] as the node label, so at run time the join must match
            // at least one row or that indexing throws.
            sbScript.Append(buff + "strSQL" + strIndex + " = \"select a.*,b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strTblName + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            sbScript.Append(string.Format("{0}DataTable rsCurr_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL{1});\r\n", buff, strIndex));
            
            
            // Decides whether this is the only top-level node: either the host's Record equals 1,
            // or this is the first row on the page (intRecord 1) and also the last overall
            // (iStartPosition + intRecord equals iNum). Example: iStartPosition 20, intRecord 1
            // and iNum 21 count as a single root. Brace lines are appended by concatenation, not
            // string.Format, so they need no doubling.
            sbScript.Append(string.Format("{0}if ((Record == 1) || ((intRecord == 1) && ((iStartPosition + intRecord) == iNum)))\r\n",buff));
            sbScript.Append(buff+"   {\r\n");

            sbScript.Append("//只有一个根\r\n");
            sbScript.Append(string.Format("{0}       if (rs_{1}.Rows.Count != 0)\r\n", buff, strIndex));
            sbScript.Append("//该根有下级数据\r\n");
            // In these templates \\\" becomes \" in the emitted C# and a plain quote in the HTML.
            // Placeholders: {0} indentation, {1} table, {2} field, {3} child key field, {4}
            // transfer list, {5} target page, {6} link query fragment, {7} temp number. The folder
            // icon gets an onclick calling expand with the child key, a '0' flag and a query
            // string carrying the current where, orderby and paging values.
            sbScript.Append(string.Format("{0}        {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/singleplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'0','{1}_where=\" + Request[\"{1}_where\"] + \"&{1}_orderby=\" + Request[\"{1}_orderby\"] + \"&{1}_back_page=\" + back_page + \"&{1}_pagesize=\" + pagesize + \"&{1}_absolutepage=\" + absolutepage + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{1}_where,{1}_orderby,{1}_back_page,{1}_pagesize,{1}_absolutepage,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), txtBuff, strURL,veBuff, strIndex));
            sbScript.Append("     else\r\n");
            sbScript.Append("//该根没有下级数据\r\n");
            // Leaf variant: no onclick and a file icon; since txtBuff is not used, the
            // placeholders shift, with {4} the page, {5} the query fragment and {6} the temp
            // number.
            sbScript.Append(string.Format("{0}        {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/singleminus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"),strURL, veBuff, strIndex));
            sbScript.Append(buff+"   }\r\n");

            sbScript.Append(buff + "   else\r\n");
            
            sbScript.Append(buff + "   {\r\n");
            sbScript.Append(buff + "   //不只一个根\r\n");

            // With several roots, the first row on the page gets the begin images, and flag '1' in
            // its expand call when it has children.
            sbScript.Append(buff + "       if (intRecord == 1)\r\n");
            sbScript.Append(buff + "       {\r\n");
            sbScript.Append(buff + "           //是第一个\r\n");
            sbScript.Append(buff + "           if (rs_" + strIndex + ".Rows.Count != 0)\r\n");
            sbScript.Append(buff + "           //该根有下级数据\r\n");
            sbScript.Append(string.Format("{0}               {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/beginplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'1','{1}_where=\" + Request[\"{1}_where\"] + \"&{1}_orderby=\" + Request[\"{1}_orderby\"] + \"&{1}_back_page=\" + back_page + \"&{1}_pagesize=\" + pagesize + \"&{1}_absolutepage=\" + absolutepage + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{1}_where,{1}_orderby,{1}_back_page,{1}_pagesize,{1}_absolutepage,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append(buff + "           else\r\n");
            sbScript.Append(buff + "           //该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}                {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/begindots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "       }\r\n");
            
            // This test reads rs_ followed by the table name, not the temp number, so it relies on
            // the host page's own DataTable for this table being named rs_<TblName>. A row counts
            // as last when intRecord reaches Record or its absolute position iStartPosition +
            // intRecord equals that table's row count; the first-row test runs before it.
            sbScript.Append(string.Format("{0}    else if ((intRecord == Record) || ((iStartPosition + intRecord) == rs_{1}.Rows.Count))\r\n", buff, strTblName));
            sbScript.Append(buff + "       {\r\n");
            sbScript.Append(buff + "           //是最后一个\r\n");
            sbScript.Append(buff + "           if (rs_" + strIndex + ".Rows.Count != 0)\r\n");
            sbScript.Append(buff + "               //该根有下级数据\r\n");
            // Last rows use lastplus or lastdots and pass flag '0' to expand, as the single root
            // does, while first and middle rows pass '1'.
            sbScript.Append(string.Format("{0}                {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'0','{1}_where=\" + Request[\"{1}_where\"] + \"&{1}_orderby=\" + Request[\"{1}_orderby\"] + \"&{1}_back_page=\" + back_page + \"&{1}_pagesize=\" + pagesize + \"&{1}_absolutepage=\" + absolutepage + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{1}_where,{1}_orderby,{1}_back_page,{1}_pagesize,{1}_absolutepage,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append(buff + "           else\r\n");
            sbScript.Append(buff + "               //该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}                {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "       }\r\n");
            
            sbScript.Append(buff + "       else\r\n");
            sbScript.Append(buff + "       {\r\n");
            // Every row that is neither first nor last is a middle node and uses the plain plus or
            // dots images.
            sbScript.Append(buff + "           //是中间的\r\n");
            sbScript.Append(buff + "           if (rs_" + strIndex + ".Rows.Count != 0)\r\n");
            sbScript.Append(buff + "               //该根有下级数据\r\n");
            sbScript.Append(string.Format("{0}                 {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/plus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'1','{1}_where=\" + Request[\"{1}_where\"] + \"&{1}_orderby=\" + Request[\"{1}_orderby\"] + \"&{1}_back_page=\" + back_page + \"&{1}_pagesize=\" + pagesize + \"&{1}_absolutepage=\" + absolutepage + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{1}_where,{1}_orderby,{1}_back_page,{1}_pagesize,{1}_absolutepage,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append(buff + "           else\r\n");
            sbScript.Append(buff + "               //该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}                {1}_{2}_str = \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/dots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode,"TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "       }\r\n");
            sbScript.Append(buff + "   }\r\n");

            return sbScript.ToString();
        }

        /// <summary>
        /// Same layout as GetTreeNView for rows loaded when a node expands: labels are prefixed
        /// with the host's expand_level_images, the row position comes from expand_intRecord, and
        /// the expand call carries expand_level with ",0" or ",1" appended instead of the page's
        /// where, orderby and paging parameters.
        /// </summary>
        public static string GetTreeNExpandView(XmlNode tableNode, XmlNode fieldNode, int tabs)
        {
            string buff;
            string txtBuff = "";
            string veBuff = "";
            string strURL = "";
            string strTblName;
            string strFldName;
            string strIndex;

            buff = BaseFuncLib.CreateTabs(tabs);

            strTblName = tableNode.Attributes["TblName"].Value;
            strFldName = fieldNode.Attributes["FldName"].Value;
            strIndex = BaseFuncLib.GetTempNumber();

            txtBuff = string.Format("{0}_{1},{0}_{2}", strTblName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"));
            veBuff = string.Format("{0}_{1}=\" + {0}_{1} + \"&amp;{0}_{2}=\" + {0}_{2}", strTblName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"));

            XmlNode dbNode = ScriptBuilder.ProjectNode.SelectSingleNode("./DataBase");
            XmlNodeList tableNodes = dbNode.SelectNodes("./Table[@TblName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "']");

            if (strTblName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl")) || (tableNodes.Count == 0))
                strURL = strTblName + "_Main.aspx";
            else
                strURL = BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "_Main.aspx";


            StringBuilder sbScript = new StringBuilder();
            sbScript.Append(buff + "//" + strTblName + "_" + strFldName + "\r\n");
            sbScript.Append(buff + strTblName + "_" + strFldName + " = drCurr[\"" + strFldName + "\"].ToString();\r\n");
            // Same two queries as in GetTreeNView: children of the current row for the
            // folder-or-leaf choice, then the current row itself for its display label.
            sbScript.Append(buff + "string strSQL" + strIndex + " = \"select a.*,b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strTblName + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            sbScript.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL{1});\r\n", buff, strIndex));


            sbScript.Append(buff + "strSQL" + strIndex + " = \"select a.*,b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strTblName + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            sbScript.Append(string.Format("{0}DataTable rsCurr_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL{1});\r\n", buff, strIndex));

            // The single-root test here uses the row count of the host's rs_<TblName> table rather
            // than the Record counters, and the lone node gets the last images, the same as the
            // last-row branch.
            sbScript.Append(string.Format("{0}if (rs_{1}.Rows.Count == 1)\r\n", buff, strTblName));
            sbScript.Append(buff + "   {\r\n");

            sbScript.Append("//只有一个根\r\n");
            sbScript.Append(string.Format("{0}       if (rs_{1}.Rows.Count != 0)\r\n", buff, strIndex));
            sbScript.Append("//该根有下级数据\r\n");
            // The flag argument is expand_level followed by ",0"; example: expand_level "1" makes
            // the argument '1,0'. The transfer list carries only __id, __level and the two key
            // variable names.
            sbScript.Append(string.Format("{0}        {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'\" + expand_level + \",0','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append("     else\r\n");
            sbScript.Append("//该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}        {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "   }\r\n");

            sbScript.Append(buff + "   else\r\n");

            sbScript.Append(buff + "   {\r\n");
            sbScript.Append(buff + "   //不只一个根\r\n");

            // A row is last when expand_intRecord equals the sibling count in rs_<TblName>;
            // example: with 3 siblings the third row gets lastplus or lastdots.
            sbScript.Append(buff + "       if (expand_intRecord == rs_" + strTblName + ".Rows.Count)\r\n");
            sbScript.Append(buff + "       {\r\n");
            sbScript.Append(buff + "           //是最后一个\r\n");
            sbScript.Append(buff + "           if (rs_" + strIndex + ".Rows.Count != 0)\r\n");
            sbScript.Append(buff + "           //该根有下级数据\r\n");
            sbScript.Append(string.Format("{0}               {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'\" + expand_level + \",0','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append(buff + "           else\r\n");
            sbScript.Append(buff + "           //该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}                {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/lastdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "       }\r\n");

            sbScript.Append(buff + "       else\r\n");
            sbScript.Append(buff + "       {\r\n");
            // All other rows, the first included, get plus or dots and a ",1" flag, since this
            // view has no separate begin images.
            sbScript.Append(buff + "           //是中间的或开始的\r\n");
            sbScript.Append(buff + "           if (rs_" + strIndex + ".Rows.Count != 0)\r\n");
            sbScript.Append(buff + "               //该根有下级数据\r\n");
            sbScript.Append(string.Format("{0}                 {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/plus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"{3}\"].ToString() + \",'\" + expand_level + \",1','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level,{4}\") + \"')\\\"  onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{5}?{6} + \"';return false;\\\">\" + rsCurr_{7}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), txtBuff, strURL, veBuff, strIndex));
            sbScript.Append(buff + "           else\r\n");
            sbScript.Append(buff + "               //该根没有下级数据\r\n");
            sbScript.Append(string.Format("{0}                {1}_{2}_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"{3}\"].ToString() + \"\\\" src=\\\"../images/dots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\"/><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;<a href=\\\"#\\\" onclick=\\\"parent.__main.location.href = '{4}?{5} + \"';return false;\\\">\" + rsCurr_{6}.Rows[0][\"display\"].ToString() + \"</a>\";\r\n", buff, strTblName, strFldName, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), strURL, veBuff, strIndex));
            sbScript.Append(buff + "       }\r\n");
            sbScript.Append(buff + "   }\r\n");

            return sbScript.ToString();

        }
    }
}
