/*
 * Generates code text for pages built from an XML table description. It produces client-side
 * JavaScript that loads tree rows on demand and shows or hides them, HTML rows that lay out a
 * record's fields two per line, and server-side C# that fills a linked field's input from a lookup
 * query. Each method appends to a StringBuilder, prefixes every line with an indent from
 * BaseFuncLib.CreateTabs, and returns the text without writing it anywhere. Table and field names
 * from the TblName and FldName attributes are joined as Table_Field to build element ids and
 * variable names. The `<%=Table_Field_str%>` placeholders written by CreateDataRow have the same
 * form as the string variable that GetLinkageText declares and fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        /// <summary>
        /// Returns four JavaScript functions as text. expand and collapse swap the clicked tree
        /// icon and show or hide its row's children, while linkageCollapse and linkageExpand find
        /// child rows by matching each row's parent property against the clicked row's curr
        /// property. page is the server URL that expand loads children from, and the TblName
        /// attribute of xml_table names the target table as TblName_con. The script relies on
        /// ActiveXObject, which Internet Explorer provides.
        /// </summary>
        public static string CreateTreeBaseClientScript(string page, System.Xml.XmlNode xml_table, int tabs)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Every emitted line starts with this indent string, so the script can be nested at
            // the caller's depth.
            string strNone = BaseFuncLib.CreateTabs(tabs);

            sb.Append(strNone + "//树展开\r\n");
            sb.Append(strNone + "function expand(obj, id, level, params)\r\n");
            sb.Append(strNone + "{\r\n");

            // The generated switch takes the image file name after the last slash, lowercased, and
            // swaps a plus icon for its minus twin. For example, ../images/BeginPlus.gif yields
            // beginplus.gif and becomes ../images/beginminus.gif. Any other name falls to the
            // empty default and keeps its icon.
            sb.Append(strNone + "\tswitch (obj.src.substr(obj.src.lastIndexOf(\"/\") + 1, obj.src.length).toLowerCase())\r\n");
            sb.Append(strNone + "\t{\r\n");
            sb.Append(strNone + "\t\tcase \"singleplus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/singleminus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"beginplus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/beginminus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"lastplus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/lastminus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"plus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/minus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tdefault:\r\n");
            sb.Append(strNone + "\t}\r\n");

            // Rebinding onclick makes the next click on the same icon call collapse. The element
            // right after the icon is treated as the folder image and switched to the open folder.
            sb.Append(strNone + "\tobj.onclick = function() {collapse(this);};\r\n");
            sb.Append(strNone + "\tobj.nextSibling.src = \"../images/folderopen.gif\";\r\n");

            sb.Append(strNone + "\tvar newRow;\r\n");
            sb.Append(strNone + "\tvar newCell;\r\n");
            // The icon's parent's parent is taken as the tree row, so the icon must sit directly
            // in a cell of that row.
            sb.Append(strNone + "\tvar currRow = obj.parentElement.parentElement;\r\n");
            // A row that has never been expanded or collapsed has no children loaded yet, so only
            // then are they fetched. Rows loaded earlier are only reshown by linkageExpand in the
            // else branch.
            sb.Append(strNone + "\tif (currRow.status != \"expanded\" && currRow.status != \"collapsed\")\r\n");
            sb.Append(strNone + "\t{\r\n");
            // curr records this row's id so that linkageCollapse and linkageExpand can find the
            // children, whose parent property is set to the same id below.
            sb.Append(strNone + "\t\tcurrRow.curr = id;\r\n");
            sb.Append(strNone + "\t\tcurrRow.status = \"expanded\";\r\n");

            sb.Append(strNone + "\t\tvar xmldoc = new ActiveXObject(\"msxml2.domdocument\");\r\n");
            // async = false makes load block until the reply arrives, so the loop below can read
            // documentElement right away.
            sb.Append(strNone + "\t\txmldoc.async = false;\r\n");
            // The child rows are requested as XML from page, with __id and __level in the query
            // string followed by the params text exactly as passed to expand.
            sb.Append(strNone + "\t\txmldoc.load(\"" + page + "?__id=\" + id + \"&__level=\" + level + \"&\" + params);\r\n");

            // Each child of the reply's root becomes one table row, each of its children one cell,
            // and the text of each node below that is appended to the cell's HTML. For example,
            // root > row > cell > two nodes gives one row with one cell holding both texts run
            // together.
            sb.Append(strNone + "\t\tfor (var i = 0; i < xmldoc.documentElement.childNodes.length; i++)\r\n");
            sb.Append(strNone + "\t\t{\r\n");
            // Rows go into the element whose id is TblName_con, directly below currRow.
            sb.Append(strNone + "\t\t\tnewRow = " + xml_table.Attributes["TblName"].Value + "_con.insertRow(currRow.rowIndex + 1);\r\n");
            sb.Append(strNone + "\t\t\tnewRow.parent = id;\r\n");
            // Status none marks a loaded row that has not been expanded yet, so a later click on
            // its own icon triggers a fresh fetch for its children.
            sb.Append(strNone + "\t\t\tnewRow.status = \"none\";\r\n");
            sb.Append(strNone + "\t\t\tnewRow.className = \"List\";\r\n");
            // MoveClass is called here but is not defined in this script, so the page must supply
            // it.
            sb.Append(strNone + "\t\t\tnewRow.onmouseover = function() {MoveClass(this,'Move');};\r\n");
            sb.Append(strNone + "\t\t\tnewRow.onmouseout = function() {MoveClass(this,'List');};\r\n");
            sb.Append(strNone + "\t\t\tfor (var j = 0; j < xmldoc.documentElement.childNodes[i].childNodes.length; j++)\r\n");
            sb.Append(strNone + "\t\t\t{\r\n");
            sb.Append(strNone + "\t\t\t\tnewCell = newRow.insertCell();\r\n");
            sb.Append(strNone + "\t\t\t\tnewCell.noWrap = true;\r\n");
            sb.Append(strNone + "\t\t\t\tfor (var m = 0; m < xmldoc.documentElement.childNodes[i].childNodes[j].childNodes.length; m++)\r\n");
            sb.Append(strNone + "\t\t\t\t{\r\n");
            sb.Append(strNone + "\t\t\t\t\tnewCell.innerHTML += xmldoc.documentElement.childNodes[i].childNodes[j].childNodes[m].text;\r\n");
            sb.Append(strNone + "\t\t\t\t}\r\n");
            sb.Append(strNone + "\t\t\t}\r\n");
            // Advancing currRow makes the next child insert below this one, so children keep the
            // order the server sent instead of appearing reversed.
            sb.Append(strNone + "\t\t\tcurrRow = newRow;\r\n");
            sb.Append(strNone + "\t\t}\r\n");
            sb.Append(strNone + "\t}\r\n");
            sb.Append(strNone + "\telse\r\n");
            sb.Append(strNone + "\t{\r\n");
            // The children are already loaded and still exist as hidden rows, so only their
            // display is restored.
            sb.Append(strNone + "\t\tcurrRow.status = \"expanded\";\r\n");
            sb.Append(strNone + "\t\tlinkageExpand(currRow);\r\n");
            sb.Append(strNone + "\t}\r\n");
            sb.Append(strNone + "}\r\n");

            sb.Append(strNone + "//树折叠\r\n");
            sb.Append(strNone + "function collapse(obj)\r\n");
            sb.Append(strNone + "{\r\n");
            // Mirrors the switch in expand: a minus icon becomes its plus twin and any other name
            // is left as it is.
            sb.Append(strNone + "\tswitch (obj.src.substr(obj.src.lastIndexOf(\"/\") + 1,obj.src.length).toLowerCase())\r\n");
            sb.Append(strNone + "\t{\r\n");
            sb.Append(strNone + "\t\tcase \"singleminus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/singleplus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"beginminus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/beginplus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"lastminus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/lastplus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tcase \"minus.gif\":\r\n");
            sb.Append(strNone + "\t\t\tobj.src = \"../images/plus.gif\";\r\n");
            sb.Append(strNone + "\t\t\tbreak;\r\n");
            sb.Append(strNone + "\t\tdefault:\r\n");
            sb.Append(strNone + "\t}\r\n");
            // Status collapsed keeps the children in the table but tells expand to reshow them
            // instead of loading them again.
            sb.Append(strNone + "\tvar currRow = obj.parentElement.parentElement;\r\n");
            sb.Append(strNone + "\tcurrRow.status = \"collapsed\";\r\n");
            sb.Append(strNone + "\tlinkageCollapse(currRow);\r\n");
            // The new handler passes only obj. That is enough because the row is now collapsed, so
            // expand takes its reshow branch and never reads id, level or params.
            sb.Append(strNone + "\tobj.onclick = function() {expand(this);};\r\n");
            sb.Append(strNone + "\tobj.nextSibling.src = \"../images/folder.gif\";\r\n");
            sb.Append(strNone + "}\r\n");

            sb.Append(strNone + "//树递归折叠\r\n");
            sb.Append(strNone + "function linkageCollapse(obj)\r\n");
            sb.Append(strNone + "{\r\n");
            // Scans every row of TblName_con from index 1, skipping row 0. Each child of obj is
            // hidden and then recursed into, so a whole loaded subtree disappears. Rows without
            // parent, or an obj without curr because it was never expanded, are skipped. Each call
            // scans all rows, so hiding a subtree costs one full scan per descendant.
            sb.Append(strNone + "\tfor (var i = 1; i < " + xml_table.Attributes["TblName"].Value + "_con.rows.length; i++)\r\n");
            sb.Append(strNone + "\t{\r\n");
            sb.Append(strNone + "\t\tif (" + xml_table.Attributes["TblName"].Value + "_con.rows(i).parent != undefined && obj.curr != undefined)\r\n");
            sb.Append(strNone + "\t\t{\r\n");
            sb.Append(strNone + "\t\t\tif (" + xml_table.Attributes["TblName"].Value + "_con.rows(i).parent == obj.curr)\r\n");
            sb.Append(strNone + "\t\t\t{\r\n");
            sb.Append(strNone + "\t\t\t\t" + xml_table.Attributes["TblName"].Value + "_con.rows(i).style.display = \"none\";\r\n");
            sb.Append(strNone + "\t\t\t\tlinkageCollapse(" + xml_table.Attributes["TblName"].Value + "_con.rows(i));\r\n");
            sb.Append(strNone + "\t\t\t}\r\n");
            sb.Append(strNone + "\t\t}\r\n");
            sb.Append(strNone + "\t}\r\n");
            sb.Append(strNone + "}\r\n");

            sb.Append(strNone + "//树递归展开\r\n");
            sb.Append(strNone + "function linkageExpand(obj)\r\n");
            sb.Append(strNone + "{\r\n");
            // Shows the direct children of obj again but recurses only into those marked expanded.
            // A branch the user collapsed therefore stays hidden while the rest of the subtree
            // reappears.
            sb.Append(strNone + "\tfor (var i = 1; i < " + xml_table.Attributes["TblName"].Value + "_con.rows.length; i++)\r\n");
            sb.Append(strNone + "\t{\r\n");
            sb.Append(strNone + "\t\tif (" + xml_table.Attributes["TblName"].Value + "_con.rows(i).parent != undefined && obj.curr != undefined)\r\n");
            sb.Append(strNone + "\t\t{\r\n");
            sb.Append(strNone + "\t\t\tif (" + xml_table.Attributes["TblName"].Value + "_con.rows(i).parent == obj.curr)\r\n");
            sb.Append(strNone + "\t\t\t{\r\n");
            sb.Append(strNone + "\t\t\t\t" + xml_table.Attributes["TblName"].Value + "_con.rows(i).style.display = \"\";\r\n");
            sb.Append(strNone + "\t\t\t\tif (" + xml_table.Attributes["TblName"].Value + "_con.rows(i).status == \"expanded\")\r\n");
            sb.Append(strNone + "\t\t\t\t{\r\n");
            sb.Append(strNone + "\t\t\t\t\tlinkageExpand(" + xml_table.Attributes["TblName"].Value + "_con.rows(i));\r\n");
            sb.Append(strNone + "\t\t\t\t}\r\n");
            sb.Append(strNone + "\t\t\t}\r\n");
            sb.Append(strNone + "\t\t}\r\n");
            sb.Append(strNone + "\t}\r\n");
            sb.Append(strNone + "}\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Lays out the fields of fieldNodeList as HTML table rows, two fields per row, each field
        /// taking a caption cell and a content cell. An editor field instead takes two full-width
        /// rows of its own. strStatusFilter names the field attribute that must equal "1" for the
        /// field to be shown.
        /// </summary>
        public static string CreateDataRow(System.Xml.XmlNode tableNode, System.Xml.XmlNodeList fieldNodeList, string strStatusFilter, int tabs)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string strNone = BaseFuncLib.CreateTabs(tabs);

            //筛选可显示字段个数及其序号
            int[] fieldNames = new int[fieldNodeList.Count];
            // fieldNames keeps, in order, the fieldNodeList indexes of the shown fields; only its
            // first fieldCount slots are used. A field is shown when its strStatusFilter attribute
            // is "1" and FldAutoIncrement is "0". A field lacking either attribute makes .Value
            // throw a NullReferenceException, because the attribute indexer returns null.
            int fieldCount = 0;
            for (int i = 0; i < fieldNodeList.Count; i++)
            {
                XmlNode fieldNode = fieldNodeList.Item(i);
                if (fieldNode.Attributes[strStatusFilter].Value.Equals("1") && (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0")))
                {
                    fieldNames[fieldCount] = i;
                    fieldCount++;
                }
            }

            int trCount = 0;        //tr行数
            int leftOrRight = 0;    //第一个控件在左或右
            // trCount is fieldCount halved and rounded up, so 5 shown fields give 2 and then 3
            // pairs, with the last pair holding one field. Zero fields give zero pairs and an
            // empty result. A pair can emit more than one tr when it holds an editor.
            trCount = fieldCount / 2;
            if ((fieldCount % 2) != 0) trCount++;
            //制作表格行内容
            for (int i = 0; i < trCount; i++)
            {
                string strHeight = null;          //tr高度
                //------------------------------生成左边TD------------------------------------
                //取得左边资料表栏位及其控件
                XmlNode fieldNode = fieldNodeList.Item(fieldNames[i * 2]);
                //算出数据表栏位的控件
                XmlNode tagNode = fieldNode.SelectSingleNode("./Control[@type='" + fieldNode.Attributes["FldHtmlTag"].Value.ToLower() + "']");
                //如为编辑器，跨两列，该栏为标签，下列为编辑器
                switch (fieldNode.Attributes["FldHtmlTag"].Value)
                {
                    // An editor gets a centered caption row spanning all four columns, then a
                    // content row whose height depends on the Control's Mode: textarea 200px, html
                    // 400px, office or excel 600px, and any other mode keeps the 25px set here.
                    // tagNode is the Control child whose type equals FldHtmlTag lowercased; if
                    // none matches, it is null and reading Mode throws.
                    case "editor":
                        strHeight = "25px";
                        sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                        sb.Append(strNone + "\t<td align=center colspan=4 width=\"100%\" class=\"Caption\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\">" + fieldNode.Attributes["FldCaption"].Value + "<br>");
                        sb.Append(strNone + "</tr>\r\n");
                        //求取编辑器高度
                        string strEditTagMode = tagNode.Attributes["Mode"].Value.ToLower();
                        switch (strEditTagMode)
                        {
                            case "textarea":
                                strHeight = "200px";

                                break;
                            case "html":
                                strHeight = "400px";

                                break;
                            case "office":
                            case "excel":
                                strHeight = "600px";
                                break;
                        }
                        //生成编辑器
                        sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                        sb.Append(strNone + "\t<td colspan=4 width=\"100%\" class=\"Note\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\"><%=" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                        sb.Append(strNone + "</tr>\r\n");
                        // leftOrRight = 1 records that the editor closed its own rows, so the
                        // right field of this pair must open a row of its own.
                        leftOrRight = 1;
                        break;
                    //一般控件显示
                    default:
                        // A plain field opens a row with a 15% caption cell and a 35% content cell
                        // and leaves the row open for the right field; leftOrRight = 0 records
                        // that.
                        strHeight = "25px";
                        sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                        sb.Append(strNone + "\t<td width=\"15%\" class=\"Caption\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\">&nbsp;" + fieldNode.Attributes["FldCaption"].Value + "</td>\r\n");
                        // The content cell holds an ASP.NET <%= %> block that writes the server
                        // variable TblName_FldName_str.
                        sb.Append(strNone + "\t<td width=\"35%\" class=\"Note\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\"><%=" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                        leftOrRight = 0;
                        break;
                }
                //如字段数到了结尾，生成左空白tr
                if ((i * 2 + 1) == fieldCount && leftOrRight == 0)
                {
                    // When the left field is the last one and left its row open, two blank cells
                    // fill the right half and close the row. With 5 fields this runs at i = 2,
                    // since 2 * 2 + 1 = 5. If the last field is an editor, its rows are already
                    // closed and nothing is padded.
                    sb.Append(strNone + "<td class=\"Caption\">&nbsp;</td><td class=\"Note\">&nbsp;</td></tr>\r\n");
                }
                //------------------------------生成右边TD------------------------------------
                strHeight = "25px";
                // A right field exists only when the pair is full, that is when (i + 1) * 2 <=
                // fieldCount. For 5 fields, i = 2 gives 6 > 5, so the right side is skipped.
                if (((i + 1) * 2) <= fieldCount)
                {
                    //取得右边资料表栏位及其控件
                    fieldNode = fieldNodeList.Item(fieldNames[i * 2 + 1]);
                    tagNode = fieldNode.SelectSingleNode("./Control[@type='" + fieldNode.Attributes["FldHtmlTag"].Value.ToLower() + "']");
                    //如为编辑器，跨两列，该栏为标签，下列为编辑器
                    switch (fieldNode.Attributes["FldHtmlTag"].Value)
                    {
                        case "editor":
                            // A right editor cannot share the open row, so the left row is padded
                            // with two blank cells and closed before the editor's own rows. After
                            // a left editor no row is open, so no padding is written.
                            if (leftOrRight == 0)
                            //左边控件未结束时生成空zone
                            {
                                sb.Append(strNone + "<td class=\"Note\">&nbsp;</td><td class=\"Note\">&nbsp;</td></tr>\r\n");
                            }
                            strHeight = "25px";
                            sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                            sb.Append(strNone + "\t<td align=center colspan=4 width=\"100%\" class=\"Caption\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\">" + fieldNode.Attributes["FldCaption"].Value + "<br>");
                            sb.Append(strNone + "</tr>\r\n");
                            //求取编辑器高度
                            string strEditTagMode = tagNode.Attributes["Mode"].Value.ToLower();
                            // Uses the same Mode-to-height table as the left side; an unknown mode
                            // keeps 25px.
                            switch (strEditTagMode)
                            {
                                case "textarea":
                                    strHeight = "200px";
                                    break;
                                case "html":
                                    strHeight = "400px";
                                    break;
                                case "office":
                                case "excel":
                                    strHeight = "600px";
                                    break;
                            }
                            ////生成编辑器
                            sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                            sb.Append(strNone + "\t<td colspan=4 width=\"100%\" class=\"Note\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\"><%=" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                            sb.Append(strNone + "</tr>\r\n");
                            break;

                        //一般控件显示
                        default:
                            // After a left editor no row is open, so a plain right field opens its
                            // own row, with the content cell spanning the three remaining columns
                            // at 85%.
                            if (leftOrRight == 1)
                            {
                                strHeight = "25px";
                                sb.Append(strNone + "<tr height=\"" + strHeight + "\">\r\n");
                                sb.Append(strNone + "\t<td width=\"15%\" class=\"Caption\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\">&nbsp;" + fieldNode.Attributes["FldCaption"].Value + "</td>\r\n");
                                sb.Append(strNone + "\t<td colspan=3 width=\"85%\" class=\"Note\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\"><%=" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                                sb.Append(strNone + "</tr>\r\n");
                            }
                            else
                            {
                                // Otherwise the two cells complete the row the left field opened,
                                // and this closes it.
                                strHeight = "25px";
                                sb.Append(strNone + "\t<td width=\"15%\" class=\"Caption\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_cap" + "\">&nbsp;" + fieldNode.Attributes["FldCaption"].Value + "</td>\r\n");
                                sb.Append(strNone + "\t<td width=\"35%\" class=\"Note\" id=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\" name=\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_con" + "\"><%=" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                                sb.Append(strNone + "</tr>\r\n");
                            }
                            break;
                    }
                }
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// Builds the server code that fills a linked field's input by dispatching on the type of
        /// xml_Link_Field's Control. Text, select and checkbox each go to their own generator with
        /// zero indent. Every other type, including calendar, dict, member, file and editor,
        /// returns the empty string. strMode is passed through unchanged.
        /// </summary>
        public static string GetLinkageField(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, string strMode)
        {
            string strHtmlCode = "";    //联动的HTML代码
            //读取控件
            XmlNode TagNode = fieldNode.SelectSingleNode("./Control[@type='" + fieldNode.Attributes["FldHtmlTag"].Value.ToLower() + "']");
            // Both Control lookups pick the child whose type equals the field's FldHtmlTag
            // lowercased. A matched type is therefore lowercase, which suits the case-sensitive
            // switch below. If the linked field has no such Control, xml_Link_Control is null and
            // reading its type throws.
            XmlNode xml_Link_Control = xml_Link_Field.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(xml_Link_Field, "FldHtmlTag").ToLower() + "']");
            switch (xml_Link_Control.Attributes["type"].Value)
            {
                case "text":
                    strHtmlCode = ScriptSegment.GetLinkageText(tableNode, fieldNode, TagNode, xml_Link_Field, xml_Link_Control, 0, strMode);
                    break;
                case "select":
                    strHtmlCode = ScriptSegment.GetLinkageSelect(tableNode, fieldNode, TagNode, xml_Link_Field, xml_Link_Control, 0, strMode);
                    break;
                case "checkbox":
                    strHtmlCode = ScriptSegment.GetLinkageCheckBox(tableNode, fieldNode, TagNode, xml_Link_Field, xml_Link_Control, 0, strMode);
                    break;
                case "calendar":
                    break;
                case "dict":
                    break;
                case "member":
                    break;
                case "file":
                    break;
                case "editor":
                    break;
                default:
                    break;
            }
            return strHtmlCode;
        }

        /// <summary>
        /// Returns C# source that runs one lookup query and assigns TblName_LinkFld_str an HTML
        /// text input holding the first value found. The generated code expects objConn and a
        /// string linkvalue to exist where it is pasted. The query comes from the Control's
        /// FldTagLnkTbl, FldTagLnkFld, FldTagLnkFilterFld and ordering attributes.
        /// </summary>
        public static string GetLinkageText(XmlNode tableNode, XmlNode fieldNode, XmlNode controlNode, XmlNode xml_Link_Field, XmlNode xml_Link_Control, int tabs, string strMode)
        {
            string tableName = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkTbl");
            string fieldName = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFld");
            string orderByField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderByFld");
            string orderType = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderType");
            string filterFld = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFilterFld");
            string strType = "";
            string strNone = BaseFuncLib.CreateTabs(tabs);

            //判断数据表字段函数
            switch (fieldNode.Attributes["FldType"].Value)
            {
                // The field's FldType sets the input's valueType: the codes in this group give
                // integer, the next group gives decimal, and any other code gives an empty
                // valueType.
                case "16":
                case "2": //smallint
                case "3": //int
                case "20"://bigint
                case "17":
                case "18":
                case "19":
                case "21":

                    strType = "integer";
                    break;
                case "4":
                case "5":
                case "6":
                case "14"://decimal
                case "131"://numeric
                    strType = "decimal";
                    break;
                default:
                    strType = "";
                    break;
            }
            // When the Control gives no order field or direction, ordering defaults to the
            // selected field in ascending order.
            if (string.IsNullOrEmpty(orderByField)) orderByField = fieldName;
            if (string.IsNullOrEmpty(orderType)) orderType = "asc";
            // The value from GetTempNumber becomes the suffix of the generated DataTable variable
            // rs_<suffix>. Distinct values keep several pasted blocks from declaring the same
            // name.
            string line = BaseFuncLib.GetTempNumber();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // With fieldName Name, tableName Dept and filterFld Id, the emitted statement reads
            // DataTable rs_7 = DatasheetManage.ProgRunLib.GetTable(objConn, "select Name from Dept
            // where Id in (" + linkvalue + ") order by Name asc"). linkvalue is joined into the
            // SQL text when the generated code runs.
            sb.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n", strNone, line, "\"select " + fieldName + " from " + tableName + " where " + filterFld + " in (\" + linkvalue + \") order by " + orderByField + " " + orderType + "\""));
            // The variable is declared empty first so it is assigned on both branches. Its name
            // has the same form as the <%=TblName_FldName_str%> placeholder written by
            // CreateDataRow.
            sb.Append(strNone + "string " + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str = \"\";\r\n");
            sb.Append(strNone + "if (rs_" + line + ".Rows.Count != 0)\r\n");
            // Each \\\" in this C# source becomes \" in the emitted code and then a plain quote in
            // the HTML that code builds. Only Rows[0] is read, so further matches are ignored.
            // trueBound and falseBound are copied from the Control's attributes.
            sb.Append(strNone + "\t" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str = \"<input type=\\\"text\\\" id=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" name=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" value=\\\"\" + " + "rs_" + line + ".Rows[0][\"" + fieldName + "\"].ToString() + " + "\"\\\" style=\\\"width:200px\\\" class=\\\"MyText\\\" valueType=\\\"" + strType + "\\\" trueBound=\\\"" + BaseFuncLib.GetAttributeValue(xml_Link_Control, "trueBound") + "\\\" falseBound=\\\"" + BaseFuncLib.GetAttributeValue(xml_Link_Control, "falseBound") + "\\\">\";\r\n");
            sb.Append(strNone + "else\r\n");
            // With no matching row, the same input is produced with an empty value, so the field
            // still renders.
            sb.Append(strNone + "\t" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str = \"<input type=\\\"text\\\" id=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" name=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" value=\\\"\\\" style=\\\"width:200px\\\" class=\\\"MyText\\\" valueType=\\\"" + strType + "\\\" trueBound=\\\"" + BaseFuncLib.GetAttributeValue(xml_Link_Control, "trueBound") + "\\\" falseBound=\\\"" + BaseFuncLib.GetAttributeValue(xml_Link_Control, "falseBound") + "\\\">\";\r\n"); 
            return sb.ToString();
        }

    }
}
