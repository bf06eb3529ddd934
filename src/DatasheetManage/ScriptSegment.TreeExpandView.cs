/*
 * Builds, as text, a block of C# that renders one cell of a tree-expand view. The emitted code
 * reads the current row's field value, queries the row's children and the row itself, and assigns
 * an HTML fragment of connector and folder or file images followed by the row's display text.
 * Table and column names come from attributes of tableNode and fieldNode, and indentation comes
 * from tabs. The emitted code expects drCurr, objConn, expand_level_images, expand_level,
 * expand_intRecord and a DataTable named rs_ plus the table name to exist where it is placed.
 */
using System.Xml;
using System.Text;


namespace DatasheetManage
{
    /// <summary>
    /// 脚本代码片断
    /// 
    /// 功能：
    ///     定义一些通用的可以拿来直接用的代码片断
    /// </summary>
    public static partial class ScriptSegment
    {
        /// <summary>
        /// tableNode must carry TblName and fieldNode must carry FldName, because both are indexed
        /// directly and a missing attribute throws; the tree attributes are read through
        /// BaseFuncLib.GetAttributeValue instead.
        /// </summary>
        public static string GetTreeExpandView(XmlNode tableNode, XmlNode fieldNode, int tabs)
        {
            StringBuilder strReturnValue = new StringBuilder();
            // Computed once and placed in every emitted expand onclick, after the fixed
            // __id,__level names that the emitted code passes to CreateTransferString.
            string strKeyCombination = CreateKeyException(tableNode);
            string strTable = tableNode.Attributes["TblName"].Value.Trim();

            strReturnValue.Append(BaseFuncLib.CreateTabs(tabs));
            string strTabs = BaseFuncLib.CreateTabs(tabs);
            // Suffix for the emitted sSql, rs_ and rsCurr_ variable names, so all three names in
            // this block share one number.
            string temp = BaseFuncLib.GetTempNumber();

            strReturnValue.Append(strTabs + "//" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "\r\n");
            // The emitted line stores the raw field value, e.g. Dept_Name =
            // drCurr["Name"].ToString(). The display HTML is assigned separately to Dept_Name_str
            // in the branches below.
            strReturnValue.Append(strTabs + strTable + "_" + fieldNode.Attributes["FldName"].Value + " = drCurr[\"" + fieldNode.Attributes["FldName"].Value + "\"].ToString();\r\n");
            // Child query, for example: with TblName Dept, TblTreeChildFld ID, TblTreeParentFld
            // PID, TblTreeNexusTbl T, TblTreeNexusChildFld CID, TblTreeNexusChildTextFld Txt and
            // temp 7, this emits sSql7 = "select a.*, b.Txt as display from Dept a, T b where a.ID
            // = b.CID and a.PID = " + drCurr["ID"].ToString(). As a result, rs_7 holds the rows
            // whose parent is the current row.
            strReturnValue.Append(strTabs + "string sSql" + temp + " = \"select a.*, b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strTable + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            strReturnValue.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, sSql{1});\r\n", strTabs, temp));
            // Reuses the same variable for the current row's own record by matching on the child
            // field instead of the parent field, so rsCurr_ holds the joined display text for
            // drCurr. Every branch reads its Rows[0], so the emitted code expects this query to
            // return at least one row.
            strReturnValue.Append(strTabs + "sSql" + temp + " = \"select a.*, b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strTable + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildFld") + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " = \" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString();\r\n");
            strReturnValue.Append(string.Format("{0}DataTable rsCurr_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, sSql{1});\r\n", strTabs, temp));
            // This is the caller's rs_ plus table name, not rs_ plus temp. A count of 1 means the
            // level has a single root, which always gets the last-item connector.
            strReturnValue.Append(strTabs + "if (rs_" + strTable + ".Rows.Count == 1)\r\n");
            strReturnValue.Append(strTabs + "{\r\n");
            strReturnValue.Append(strTabs + "\t//只有一个根\r\n");
            // A non-zero child count chooses between a clickable plus connector with a folder icon
            // and a plain dots connector with a file icon.
            strReturnValue.Append(strTabs + "\tif (rs_" + temp + ".Rows.Count != 0)\r\n");
            strReturnValue.Append(strTabs + "\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t//该根有下级数据\r\n");
            // The onclick passes the row's child key, expand_level followed by ",0", and the
            // transfer string. The visible text is whatever AppendFldEnterForTreeExpand builds
            // around rsCurr's display column.
            strReturnValue.Append(strTabs + "\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/lastplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \",'\" + expand_level + \",0','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level," + strKeyCombination + "\") + \"')\\\" onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t}\r\n");
            strReturnValue.Append(strTabs + "\telse\r\n");
            strReturnValue.Append(strTabs + "\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t//该根没有下级数据\r\n");
            // This branch emits no onclick, so a row without children gets no expand handler.
            strReturnValue.Append(strTabs + "\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/lastdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" /><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t}\r\n");
            strReturnValue.Append(strTabs + "}\r\n");
            strReturnValue.Append(strTabs + "else\r\n");
            strReturnValue.Append(strTabs + "{\r\n");
            strReturnValue.Append(strTabs + "//不只一个根\r\n");
            // When expand_intRecord equals the row count, the row is the last sibling and gets
            // lastplus or lastdots. For example, record 3 of 3 takes this branch, while records 1
            // and 2 of 3 fall to the else branch.
            strReturnValue.Append(strTabs + "\tif (expand_intRecord == rs_" + strTable + ".Rows.Count) \r\n");
            strReturnValue.Append(strTabs + "\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t//是最后一个\r\n");
            strReturnValue.Append(strTabs + "\t\tif (rs_" + temp + ".Rows.Count != 0)\r\n");
            strReturnValue.Append(strTabs + "\t\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t\t//该根有下级数据\r\n");
            strReturnValue.Append(strTabs + "\t\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/lastplus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \",'\" + expand_level + \",0','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level," + strKeyCombination + "\") + \"')\\\" onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t\t}\r\n");
            strReturnValue.Append(strTabs + "\t\telse\r\n");
            strReturnValue.Append(strTabs + "\t\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t\t//该根没有下级数据\r\n");
            strReturnValue.Append(strTabs + "\t\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img  id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/lastdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" /><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t\t}\r\n");
            strReturnValue.Append(strTabs + "\t}\r\n");
            strReturnValue.Append(strTabs + "\telse\r\n");
            strReturnValue.Append(strTabs + "\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t//是中间的或开始的\r\n");
            strReturnValue.Append(strTabs + "\t\tif (rs_" + temp + ".Rows.Count != 0)\r\n");
            strReturnValue.Append(strTabs + "\t\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t\t//该根有下级数据\r\n");
            // First and middle siblings use plus.gif and pass ",1" after expand_level instead of
            // ",0", so the value given to expand differs from the last-sibling and single-root
            // cases.
            strReturnValue.Append(strTabs + "\t\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/plus.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" onclick=\\\"expand(this,\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \",'\" + expand_level + \",1','\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level," + strKeyCombination + "\") + \"')\\\" onmouseover=\\\"style.cursor='hand';\\\" onmouseout=\\\"style.cursor='default';\\\" /><img src=\\\"../images/folder.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t\t}\r\n");
            strReturnValue.Append(strTabs + "\t\telse\r\n");
            strReturnValue.Append(strTabs + "\t\t{\r\n");
            strReturnValue.Append(strTabs + "\t\t\t//该根没有下级数据\r\n");
            strReturnValue.Append(strTabs + "\t\t\t" + strTable + "_" + fieldNode.Attributes["FldName"].Value + "_str = expand_level_images + \"<img id=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" name=\\\"fire_\" + drCurr[\"" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "\"].ToString() + \"\\\" src=\\\"../images/dots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" /><img src=\\\"../images/file.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />&nbsp;\" + " + AppendFldEnterForTreeExpand(tableNode, fieldNode, "rsCurr_" + temp + ".Rows[0][\"display\"].ToString()") + ";\r\n");
            strReturnValue.Append(strTabs + "\t\t}\r\n");
            strReturnValue.Append(strTabs + "\t}\r\n");
            strReturnValue.Append(strTabs + "}\r\n");

            // Every emitted line ends with \r\n and starts with the tab prefix, so the returned
            // block can be appended directly after other generated lines.
            return strReturnValue.ToString();
        }
    }
}
