/*
 * Builds ASP.NET page-markup fragments, as strings, for the generated list pages of a table
 * described in XML: sortable column headers, data cells, master-to-detail links, a hidden summary
 * form, and the add, edit, delete, query, sort, back and summary buttons. Most methods take a tab
 * count, which BaseFuncLib.CreateTabs turns into an indent, and return text to be spliced into a
 * page. The header and cell builders walk the same Field or table nodes with the same filters in
 * the same order, so the columns they emit line up. The emitted <% %> and <%= %> blocks run inside
 * the generated page and use page variables such as back_page, pagesize and absolutepage, which
 * that page must define.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        /// <summary>
        /// Emits one header cell for a field. When FldOrderby is "1", the output is a server-side
        /// script that reads the table's _orderby request parameter at request time and turns the
        /// caption into a link that toggles this field's sort direction. Otherwise the output is a
        /// plain centered caption.
        /// </summary>
        public static string CreateFldHead(XmlNode xml_table, XmlNode xml_field, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            if (xml_field.Attributes["FldOrderby"].Value.Equals("1"))
            {
                // The generated code starts with the link target set to ascending and no sort
                // mark; only a parameter entry that names this field changes either of them.
                sb.Append(indent + "<%\r\n");
                sb.Append(indent + "//" + xml_field.Attributes["FldName"].Value + "排序\r\n");
                sb.Append(indent + "bool " + xml_field.Attributes["FldName"].Value + "_orderby = false;\r\n");
                sb.Append(indent + "string " + xml_field.Attributes["FldName"].Value + "_orderby_image = \"\";\r\n");
                sb.Append(indent + "string " + xml_field.Attributes["FldName"].Value + "_orderby_alt = \"\";\r\n");
                sb.Append(indent + "string " + xml_field.Attributes["FldName"].Value + "_orderby_reverse = \"" + xml_field.Attributes["FldName"].Value + " asc\";\r\n");
                sb.Append(indent + "if (!string.IsNullOrEmpty(Request[\"" + xml_table.Attributes["TblName"].Value + "_orderby\"]))\r\n");
                sb.Append(indent + "{\r\n");
                // Each comma-separated entry is trimmed and split on spaces. Only entries with
                // exactly two tokens count, so an entry holding just a field name with no
                // direction is ignored. The field name is compared case-insensitively.
                sb.Append(indent + "\tforeach (string item in Request[\"" + xml_table.Attributes["TblName"].Value + "_orderby\"].Split(\",\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))\r\n");
                sb.Append(indent + "\t{\r\n");
                sb.Append(indent + "\t\tstring _item = item.Trim();\r\n");
                sb.Append(indent + "\t\tstring[] nv = _item.Split(\" \".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);\r\n");
                sb.Append(indent + "\t\tif (nv.Length == 2)\r\n");
                sb.Append(indent + "\t\t{\r\n");
                sb.Append(indent + "\t\t\tif (nv[0].ToLower().Equals(\"" + xml_field.Attributes["FldName"].Value + "\".ToLower()))\r\n");
                sb.Append(indent + "\t\t\t{\r\n");
                sb.Append(indent + "\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby = true;\r\n");
                // Only an exact "asc" makes the reverse link "desc"; any other direction word
                // shows the down arrow and leaves the link at asc. Example: with Tbl_orderby =
                // "Name asc,Age desc", the Name header gets sortup.gif and a link to "Name desc",
                // Age gets sortdown.gif and a link to "Age asc", and an unlisted field links to
                // "Field asc" with no image. If the same field appears twice, the later entry
                // decides.
                sb.Append(indent + "\t\t\t\tif (nv[1].ToLower().Equals(\"asc\"))\r\n");
                sb.Append(indent + "\t\t\t\t{\r\n");
                sb.Append(indent + "\t\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby_image = \"sortup.gif\";\r\n");
                sb.Append(indent + "\t\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby_alt = \"升序\";\r\n");
                sb.Append(indent + "\t\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby_reverse = \"" + xml_field.Attributes["FldName"].Value + " desc\";\r\n");
                sb.Append(indent + "\t\t\t\t}\r\n");
                sb.Append(indent + "\t\t\t\telse\r\n");
                sb.Append(indent + "\t\t\t\t{\r\n");
                sb.Append(indent + "\t\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby_image = \"sortdown.gif\";\r\n");
                sb.Append(indent + "\t\t\t\t\t" + xml_field.Attributes["FldName"].Value + "_orderby_alt = \"降序\";\r\n");
                sb.Append(indent + "\t\t\t\t}\r\n");
                sb.Append(indent + "\t\t\t}\r\n");
                sb.Append(indent + "\t\t}\r\n");
                sb.Append(indent + "\t}\r\n");
                sb.Append(indent + "}\r\n");
                // The reverse order contains a space between the field name and the direction, so
                // it is URL-encoded before being written into the href query string.
                sb.Append(indent + xml_field.Attributes["FldName"].Value + "_orderby_reverse = Share.ShowDocToWrite(Server.UrlEncode(" + xml_field.Attributes["FldName"].Value + "_orderby_reverse));\r\n");
                sb.Append(indent + "if (" + xml_field.Attributes["FldName"].Value + "_orderby)\r\n");
                sb.Append(indent + "{\r\n");
                sb.Append(indent + "%>\r\n");
                // Sorted variant: the link reloads back_page with the new Tbl_orderby value and
                // forwards other request parameters through CreateTransferString. That call is
                // given Tbl_orderby, the name the link already sets itself. The arrow image and
                // its alt text show the current direction.
                sb.Append(indent + string.Format("\t<td align=\"center\" nowrap><a href=\"#\" onclick=\"location.href='<%=back_page%>?{0}_orderby=<%={1}_orderby_reverse%>&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_orderby\"))%>';\">{2}</a><img src=\"../images/<%={1}_orderby_image%>\" border=\"0\" align=\"absmiddle\" alt=\"<%={1}_orderby_alt%>\"/></td>\r\n", xml_table.Attributes["TblName"].Value, xml_field.Attributes["FldName"].Value, xml_field.Attributes["FldCaption"].Value));
                sb.Append(indent + "<%\r\n");
                sb.Append(indent + "}\r\n");
                sb.Append(indent + "else\r\n");
                sb.Append(indent + "{\r\n");
                sb.Append(indent + "%>\r\n");
                // Unsorted variant: the same toggle link, without the arrow image.
                sb.Append(indent + string.Format("\t<td align=\"center\" nowrap><a href=\"#\" onclick=\"location.href='<%=back_page%>?{0}_orderby=<%={1}_orderby_reverse%>&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_orderby\"))%>';\">{2}</a></td>\r\n", xml_table.Attributes["TblName"].Value, xml_field.Attributes["FldName"].Value, xml_field.Attributes["FldCaption"].Value));
                sb.Append(indent + "<%\r\n");
                sb.Append(indent + "}\r\n");
                sb.Append(indent + "%>\r\n");
            }
            else
            {
                // Non-sortable field: the caption only, with no script block.
                sb.Append(indent + string.Format("<td align=\"center\" nowrap>{0}</td>\r\n", xml_field.Attributes["FldCaption"].Value));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Emits a button that returns to the page named by the request's tbl_back_page parameter
        /// and forwards other request parameters through CreateTransferString. The button disables
        /// itself on click, before navigating.
        /// </summary>
        public static string CreateBackButton(string strTblName, int tabs)
        {
            return BaseFuncLib.CreateTabs(tabs) + string.Format("<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=Share.ShowDocToWrite(Server.UrlEncode(Request[\"{0}_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n", strTblName);
        }
        /// <summary>
        /// Concatenates GetFieldView output in "list" mode for every Field child, not only those
        /// with FldList set. The whole field set is passed along with each field.
        /// </summary>
        public static string CreateFldContents(XmlNodeList tableNodeList, XmlNode xml_table, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            XmlNodeList set = xml_table.SelectNodes("./Field");
            foreach (XmlNode xml_field in set)
            {
                sb.Append(GetFieldView(tableNodeList, xml_table, set, xml_field, tabs, "list"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Emits one cell per field with FldList = "1", in document order, each printing the page
        /// variable Tbl_Fld_str. The generated page must declare those variables or it will not
        /// compile. The filter and order match CreateFldHeads, so each cell sits under its header.
        /// </summary>
        public static string CreateFldCells(XmlNode xml_table, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            foreach (XmlNode xml_field in xml_table.SelectNodes("./Field"))
            {
                if (BaseFuncLib.GetAttributeValue(xml_field, "FldList").Equals("1"))
                {
                    sb.Append(indent + "<td><%=" + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value + "_str%></td>\r\n");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Header counterpart of CreateFldCells: the same Field nodes, the same FldList filter and
        /// the same order. Each header comes from CreateFldHead.
        /// </summary>
        public static string CreateFldHeads(XmlNode xml_table, int tabs)
        {
            StringBuilder sb = new StringBuilder();
            XmlNodeList set = xml_table.SelectNodes("./Field");
            foreach (XmlNode xml_field in set)
            {
                if (BaseFuncLib.GetAttributeValue(xml_field, "FldList").Equals("1"))
                {
                    sb.Append(CreateFldHead(xml_table, xml_field, tabs));
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Adds one "detail" header per viewable table (TblView = "1") whose TblMasterTbl list
        /// names this table, in the order of tablesNodeList.
        /// </summary>
        public static string CreateDetailTblHeads(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            foreach (XmlNode tbl in tablesNodeList)
            {
                if (BaseFuncLib.GetAttributeValue(tbl, "TblView").Equals("1"))
                {
                    // Wrapping both the list and the name in commas turns this into an exact,
                    // case-insensitive entry match. For TblMasterTbl "Order,Customer" the text
                    // ",order,customer," contains ",order,", but a table named "Ord" gives ",ord,"
                    // and does not match. Entries written with spaces after the commas would not
                    // match either.
                    if (("," + BaseFuncLib.GetAttributeValue(tbl, "TblMasterTbl").ToLower() + ",").IndexOf("," + xml_table.Attributes["TblName"].Value.ToLower() + ",") >= 0)
                    {
                        sb.Append(indent + "<td align=\"center\" nowrap>" + tbl.Attributes["TblCaption"].Value + "明细</td>\r\n");
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Link-cell counterpart of CreateDetailTblHeads, using the same table filter and order so
        /// that each link lands under its header.
        /// </summary>
        public static string CreateDetailTblCells(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            foreach (XmlNode tbl in tablesNodeList)
            {
                if (BaseFuncLib.GetAttributeValue(tbl, "TblView").Equals("1"))
                {
                    string querystring = string.Empty;
                    // Builds the key part of the link from the comma-separated list returned by
                    // Get_Master_ForeignKeys, joining entries with "&". Example: keys "ID,Code" on
                    // master Order give "Order_ID=<%=Order_ID%>&Order_Code=<%=Order_Code%>", which
                    // reads page variables of the same names at request time.
                    foreach(string item in BaseFuncLib.Get_Master_ForeignKeys(xml_table.Attributes["TblName"].Value,tbl).Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))
                    {
                        if(string.IsNullOrEmpty(querystring))
                        {
                            querystring = xml_table.Attributes["TblName"].Value + "_" + item + "=<%=" + xml_table.Attributes["TblName"].Value + "_" + item + "%>";
                        }
                        else
                        {
                            querystring = querystring + "&" + xml_table.Attributes["TblName"].Value + "_" + item + "=<%=" + xml_table.Attributes["TblName"].Value + "_" + item + "%>";
                        }
                    }
                    if (("," + BaseFuncLib.GetAttributeValue(tbl, "TblMasterTbl").ToLower() + ",").IndexOf("," + xml_table.Attributes["TblName"].Value.ToLower() + ",") >= 0)
                    {
                        // Links to the generated Master_Detail_List.aspx page. The link carries
                        // the master's current where and orderby values, URL-encoded from the
                        // request, along with the page size, the page number and a back_page of
                        // Master_List.aspx.
                        sb.Append(indent + "<td align=\"center\"><a href=\"" + xml_table.Attributes["TblName"].Value + "_" + tbl.Attributes["TblName"].Value + "_List.aspx?" + querystring + "&" + xml_table.Attributes["TblName"].Value + "_where=<%=Share.ShowDocToWrite(Server.UrlEncode(Request[\"" + xml_table.Attributes["TblName"].Value + "_where\"]))%>&" + xml_table.Attributes["TblName"].Value + "_orderby=<%=Share.ShowDocToWrite(Server.UrlEncode(Request[\"" + xml_table.Attributes["TblName"].Value + "_orderby\"]))%>&" + xml_table.Attributes["TblName"].Value + "_back_page=" + xml_table.Attributes["TblName"].Value + "_List.aspx&" + xml_table.Attributes["TblName"].Value + "_pagesize=<%=pagesize%>&" + xml_table.Attributes["TblName"].Value + "_absolutepage=<%=absolutepage%>\"><img src=\"../images/new.gif\" border=\"0\" alt=\"明细\" /></a></td>\r\n");
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Uses the same test as the head and cell builders, viewable and naming this master. It
        /// calls ScriptBuilder.Create_Master_Details_Script once for each matching detail table and
        /// returns nothing.
        /// </summary>
        public static void CreateMasterDetailsScriptPage(XmlNodeList tablesNodeList, XmlNode xml_table, XmlNodeList x_fields)
        {
            foreach (XmlNode tbl in tablesNodeList)
            {
                if (BaseFuncLib.GetAttributeValue(tbl, "TblView").Equals("1"))
                {
                    if (("," + BaseFuncLib.GetAttributeValue(tbl, "TblMasterTbl").ToLower() + ",").IndexOf("," + xml_table.Attributes["TblName"].Value.ToLower() + ",") >= 0)
                    {
                        ScriptBuilder.Create_Master_Details_Script(tablesNodeList, xml_table, x_fields, tbl);
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty string unless TblAdd is "1". The querystring argument is inserted as-is
        /// after the paging parameters. The exception argument is appended to the names given to
        /// CreateTransferString, alongside the three parameters that the link sets itself.
        /// </summary>
        public static string CreateAddNewButton(XmlNode xml_table, string querystring, string exception, int tabs)
        {
            if (BaseFuncLib.GetAttributeValue(xml_table, "TblAdd").Equals("1"))
            {
                return BaseFuncLib.CreateTabs(tabs) + string.Format("<button id=\"{0}_addnew_btn\" name=\"{0}_addnew_btn\" onclick=\"this.disabled = true;location.href='{0}_AddNew.aspx?{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>&{1}&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{0}_pagesize,{0}_absolutepage,{2}\"))%>';\">&nbsp;&nbsp;增加&nbsp;&nbsp;</button>&nbsp;\r\n", xml_table.Attributes["TblName"].Value, querystring, exception);
            }
            else return string.Empty;
        }
        /// <summary>
        /// Produces output only when TblEdit is "1". The button is assembled through
        /// ProgBuilder.Button from an attribute dictionary and a literal caption. Its target is
        /// Tbl_Edit.aspx, with the output of CreateKeyQueryString as the query, and the output of
        /// CreateKeyException is the name list given to CreateTransferString.
        /// </summary>
        public static string CreateEditButton(XmlNode xml_table, int tabs)
        {
            if (BaseFuncLib.GetAttributeValue(xml_table, "TblEdit").Equals("1"))
            {
                ProgBuilder.Button btn = new ProgBuilder.Button(new Dictionary<string, string>() {
                    { "id", string.Format("{0}_edit_btn", xml_table.Attributes["TblName"].Value) },
                    { "name", string.Format("{0}_edit_btn", xml_table.Attributes["TblName"].Value) },
                    { "onclick", string.Format("this.disabled = true;location.href='{0}_Edit.aspx?{1}&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{2}\"))%>';",xml_table.Attributes["TblName"].Value,CreateKeyQueryString(xml_table),CreateKeyException(xml_table)) }
                });
                btn.Indent = BaseFuncLib.CreateTabs(tabs);
                btn.Segments.Add(new ProgBuilder.Literal("&nbsp;&nbsp;编辑&nbsp;&nbsp;"));
                return btn.ToString();
            }
            else return string.Empty;
        }
        /// <summary>
        /// Same shape as CreateEditButton, but gated by TblDelete and targeting Tbl_Delete.ashx.
        /// Navigation happens only if the user confirms the warning dialog.
        /// </summary>
        public static string CreateDeleteButton(XmlNode xml_table, int tabs)
        {
            if (BaseFuncLib.GetAttributeValue(xml_table, "TblDelete").Equals("1"))
            {
                ProgBuilder.Button btn = new ProgBuilder.Button(new Dictionary<string, string>() {
                    { "id", string.Format("{0}_delete_btn", xml_table.Attributes["TblName"].Value) },
                    { "name", string.Format("{0}_delete_btn", xml_table.Attributes["TblName"].Value) },
                    { "onclick", "this.disabled = true;if (confirm('警告：\\n\\n该操作将删除数据。\\n\\n是否继续？')){location.href = '" + xml_table.Attributes["TblName"].Value + "_Delete.ashx?" + CreateKeyQueryString(xml_table) + "&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + CreateKeyException(xml_table) + "\"))%>';}" }
                });
                btn.Indent = BaseFuncLib.CreateTabs(tabs);
                btn.Segments.Add(new ProgBuilder.Literal("&nbsp;&nbsp;删除&nbsp;&nbsp;"));
                return btn.ToString();
            }
            else return string.Empty;
        }
        /// <summary>
        /// Emits a hidden form named form_tbl_condition_set with four empty fields. Both
        /// CreateCollectButton overloads refer to this form by name, so it must be emitted in the
        /// same page as either button.
        /// </summary>
        public static string CreateCollectForm(string strTblName, int tabs)
        {
            StringBuilder sb = new StringBuilder(); string indent = BaseFuncLib.CreateTabs(tabs);
            sb.Append(indent + "<!-- 用于分类统计的form开始 -->\r\n");
            sb.Append(indent + "<form id=\"form_" + strTblName + "_condition_set\" name=\"form_" + strTblName + "_condition_set\" action=\"#\" method=\"post\" target=\"\">\r\n");
            sb.Append(indent + "\t<input type=\"hidden\" id=\"" + strTblName + "_Collect_ClassField\" name=\"" + strTblName + "_Collect_ClassField\" value=\"\">\r\n");
            sb.Append(indent + "\t<input type=\"hidden\" id=\"" + strTblName + "_Collect_CollectMode\" name=\"" + strTblName + "_Collect_CollectMode\" value=\"\">\r\n");
            sb.Append(indent + "\t<input type=\"hidden\" id=\"" + strTblName + "_Collect_CollectModeExplain\" name=\"" + strTblName + "_Collect_CollectModeExplain\" value=\"\">\r\n");
            sb.Append(indent + "\t<input type=\"hidden\" id=\"" + strTblName + "_Collect_CollectItem\" name=\"" + strTblName + "_Collect_CollectItem\" value=\"\">\r\n");
            sb.Append(indent + "</form>\r\n");
            sb.Append(indent + "<!-- 用于分类统计的form结束 -->\r\n");
            sb.Append(indent + "\r\n");
            return sb.ToString();
        }
        /// <summary>
        /// Opens tbl_Query.aspx and passes back_page, pagesize and absolutepage from the page.
        /// Unlike the back button, it forwards no other request parameters.
        /// </summary>
        public static string CreateQueryButton(string strTblName, int tabs)
        {
            return BaseFuncLib.CreateTabs(tabs) + string.Format("<button id=\"{0}_query_btn\" name=\"{0}_query_btn\" onclick=\"this.disabled = true;location.href='{0}_Query.aspx?{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>';\">&nbsp;&nbsp;查询&nbsp;&nbsp;</button>&nbsp;\r\n", strTblName);
        }
        /// <summary>
        /// Same as CreateQueryButton, but the target is tbl_OrderBy.aspx.
        /// </summary>
        public static string CreateOrderbyButton(string strTblName, int tabs)
        {
            return BaseFuncLib.CreateTabs(tabs) + string.Format("<button id=\"{0}_orderby_btn\" name=\"{0}_orderby_btn\" onclick=\"this.disabled = true;location.href='{0}_OrderBy.aspx?{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>';\">&nbsp;&nbsp;排序&nbsp;&nbsp;</button>&nbsp;\r\n", strTblName);
        }
        /// <summary>
        /// Opens tbl_Condition.aspx as a modal dialog, with the hidden condition form as its
        /// argument. If the dialog returns a truthy value, the form's action is set to
        /// tbl_Collect.aspx and the form is submitted. This overload forwards request parameters
        /// through CreateTransferString, giving it exception_foreignkeys plus the three paging
        /// names. The doubled braces are string.Format escapes for the JavaScript if block.
        /// </summary>
        public static string CreateCollectButton(string strTblName, string exception_foreignkeys, int tabs)
        {
            return BaseFuncLib.CreateTabs(tabs) + string.Format("<button id=\"{0}_collect_btn\" name=\"{0}_collect_btn\" onclick=\"var result = window.showModalDialog('{0}_Condition.aspx',window.document.form_{0}_condition_set,'dialogWidth=202px;dialogHeight=290px;help:no;scroll:no;status:no');if(result){{form_{0}_condition_set.action='{0}_Collect.aspx?{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>&<%=DatasheetManage.ProgRunLib.CreateTransferString(\"{1},{0}_back_page,{0}_pagesize,{0}_absolutepage\")%>';form_{0}_condition_set.submit();}}\">&nbsp;分类汇总&nbsp;</button>&nbsp;\r\n", strTblName, exception_foreignkeys);
        }
        /// <summary>
        /// Overload without foreign keys. Instead of CreateTransferString, it forwards only the
        /// request's tbl_where and tbl_orderby, URL-encoded, together with the paging values. It is
        /// built by concatenation, so its braces are single.
        /// </summary>
        public static string CreateCollectButton(string strTblName, int tabs)
        {
            return BaseFuncLib.CreateTabs(tabs) + "<button id=\"" + strTblName + "_collect_btn\" name=\"" + strTblName + "_collect_btn\" onclick=\"var result = window.showModalDialog('" + strTblName + "_Condition.aspx',window.document.form_" + strTblName + "_condition_set,'dialogWidth=202px;dialogHeight=290px;help:no;scroll:no;status:no');if(result){form_" + strTblName + "_condition_set.action='" + strTblName + "_Collect.aspx?" + strTblName + "_where=<%=Share.ShowDocToWrite(Server.UrlEncode(Request[\"" + strTblName + "_where\"]))%>&" + strTblName + "_orderby=<%=Share.ShowDocToWrite(Server.UrlEncode(Request[\"" + strTblName + "_orderby\"]))%>&" + strTblName + "_back_page=<%=back_page%>&" + strTblName + "_pagesize=<%=pagesize%>&" + strTblName + "_absolutepage=<%=absolutepage%>';form_" + strTblName + "_condition_set.submit();}\">&nbsp;分类汇总&nbsp;</button>&nbsp;\r\n";
        }
    }
}
