/*
 * Builds ASPX page text, markup plus inline JavaScript, for a per-table field query panel, driven
 * by a table XML node whose Field children carry the FldFilter and FldSimpleFilter flags.
 * CreateFldQueryBodyByPart wraps a collapsible fieldset around a form that posts to
 * TblName_Query_Set.ashx, and fills the fieldset's grid with the rows from
 * CreateFldQueryDataRowByPart. Both return an empty string when IsShowFldQueryPart rejects the
 * table. A separate simple-filter path joins the GetField output for each field flagged
 * FldSimpleFilter. The output holds <%= %> expressions that read page members such as back_page,
 * pagesize and absolutepage, so it must sit inside a page that declares them.
 */
using System;
using System.Web;
using System.Xml;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

using JALSALIA;
using JALSALIA.Users;
using JALSALIA.EventLog;
using JALSALIA.Dictionary;

namespace DatasheetManage
{
	public static partial class ScriptSegment
	{
		#region CreateFldQueryBodyByPart(XmlNode xml_table, int tabs)
		/// <summary>
		/// xml_table must have a TblName attribute; the toggle function name, every id, the form
		/// action and the transfer list are built from it, so a missing attribute throws a
		/// NullReferenceException.
		/// </summary>
		public static String CreateFldQueryBodyByPart(XmlNode xml_table, int tabs)
		{
			// An empty result lets callers append the output whether or not the panel applies.
			if (!IsShowFldQueryPart(xml_table))
			{
				return String.Empty;
			}

			StringBuilder buffer = new StringBuilder();

			String strTabs = BaseFuncLib.CreateTabs(tabs); ;

			buffer.Append(strTabs + "<table align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
			buffer.Append(strTabs + "	<tr>\r\n");
			buffer.Append(strTabs + "		<td>\r\n");
			buffer.Append(strTabs + "		<script type=\"text/javascript\">\r\n");
			// The generated function switches the fieldset between hidden and shown and swaps the
			// icon with it; the fieldset starts hidden, so the first click shows it and sets the
			// expand image.
			buffer.Append(strTabs + "		function set_" + xml_table.Attributes["TblName"].Value + "_query_body(obj)\r\n");
			buffer.Append(strTabs + "		{\r\n");
			buffer.Append(strTabs + "			var _body = $get(\"" + xml_table.Attributes["TblName"].Value + "_query_body\");\r\n");
			buffer.Append(strTabs + "			if (_body)\r\n");
			buffer.Append(strTabs + "			{\r\n");
			buffer.Append(strTabs + "				if (_body.style.display == \"none\")\r\n");
			buffer.Append(strTabs + "				{\r\n");
			buffer.Append(strTabs + "					obj.src = \"../images/expand_0.jpg\";\r\n");
			buffer.Append(strTabs + "					_body.style.display = \"\";\r\n");
			buffer.Append(strTabs + "				}\r\n");
			buffer.Append(strTabs + "				else\r\n");
			buffer.Append(strTabs + "				{\r\n");
			buffer.Append(strTabs + "					obj.src = \"../images/collapse_0.jpg\";\r\n");
			buffer.Append(strTabs + "					_body.style.display = \"none\";\r\n");
			buffer.Append(strTabs + "				}\r\n");
			buffer.Append(strTabs + "			}\r\n");
			buffer.Append(strTabs + "		}\r\n");
			buffer.Append(strTabs + "		</script>\r\n");
			buffer.Append(strTabs + "		设置字段查询条件&nbsp;<img src=\"../images/collapse_0.jpg\" border=\"0\" style=\"cursor : hand\" onclick=\"set_" + xml_table.Attributes["TblName"].Value + "_query_body(this);\" />\r\n");
			buffer.Append(strTabs + "		</td>\r\n");
			buffer.Append(strTabs + "	</tr>\r\n");
			buffer.Append(strTabs + "	<tr>\r\n");
			buffer.Append(strTabs + "		<td>\r\n");
			buffer.Append(strTabs + "			<fieldset id=\"" + xml_table.Attributes["TblName"].Value + "_query_body\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_body\" style=\"display : none\">\r\n");
			buffer.Append(strTabs + "				<br />\r\n");
			// This server expression writes out the OuterXml of a page member named
			// TblName_query_xmldoc, so the page must declare a member with that name.
			buffer.Append(strTabs + "				<%=" + xml_table.Attributes["TblName"].Value + "_query_xmldoc.OuterXml%>\r\n");
			buffer.Append(strTabs + "				<form id=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" action=\"" + xml_table.Attributes["TblName"].Value + "_Query_Set.ashx\" method=\"post\">\r\n");
			buffer.Append(strTabs + "					<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_back_page\" name=\"" + xml_table.Attributes["TblName"].Value + "_back_page\" value=\"<%=back_page%>\" />\r\n");
			buffer.Append(strTabs + "					<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_pagesize\" name=\"" + xml_table.Attributes["TblName"].Value + "_pagesize\" value=\"<%=pagesize%>\" />\r\n");
			buffer.Append(strTabs + "					<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_absolutepage\" name=\"" + xml_table.Attributes["TblName"].Value + "_absolutepage\" value=\"<%=absolutepage%>\" />\r\n");
			// CreateTransferField receives a single comma-separated list of four names; for
			// TblName "Orders" that is
			// "Orders_where,Orders_back_page,Orders_pagesize,Orders_absolutepage".
			buffer.Append(strTabs + "					<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + xml_table.Attributes["TblName"].Value + "_where," + xml_table.Attributes["TblName"].Value + "_back_page," + xml_table.Attributes["TblName"].Value + "_pagesize," + xml_table.Attributes["TblName"].Value + "_absolutepage\")%>\r\n");
			buffer.Append(strTabs + "				</form>\r\n");
			buffer.Append(strTabs + "				<div class=\"DataRepeater\">\r\n");
			buffer.Append(strTabs + "					<table id=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" id=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
			// The row block is already indented by its own tabs value of 6, and strTabs is added
			// only in front of the whole block, so only its first line gets the outer indentation.
			buffer.Append(strTabs + CreateFldQueryDataRowByPart(xml_table, 6));
			buffer.Append(strTabs + "					</table>\r\n");
			buffer.Append(strTabs + "				</div>\r\n");
			buffer.Append(strTabs + "				<br />\r\n");
			buffer.Append(strTabs + "				<center>\r\n");
			// The button disables itself before calling TblName_query_submit_onclick, which the
			// page has to supply; the id has no underscore, so "Orders" gives
			// "Ordersquery_submit_btn".
			buffer.Append(strTabs + "					<button id=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" name=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" onclick=\"this.disabled = true;" + xml_table.Attributes["TblName"].Value + "_query_submit_onclick();\">&nbsp;&nbsp;查询&nbsp;&nbsp;</button>&nbsp;\r\n");
			buffer.Append(strTabs + "				</center>\r\n");
			buffer.Append(strTabs + "				<br />\r\n");
			buffer.Append(strTabs + "			</fieldset>\r\n");
			buffer.Append(strTabs + "		</td>\r\n");
			buffer.Append(strTabs + "	</tr>\r\n");
			buffer.Append(strTabs + "</table>\r\n");

			return buffer.ToString();
		}
		#endregion
		#region CreateFldQueryDataRowByPart(XmlNode xml_table, int tabs)
		/// <summary>
		/// Fields are laid out two per table row, each one taking a 20% caption cell and a 30%
		/// condition cell.
		/// </summary>
		public static String CreateFldQueryDataRowByPart(XmlNode xml_table, int tabs)
		{
			if (!IsShowFldQueryPart(xml_table))
			{
				return String.Empty;
			}

			String strConent = String.Empty;

			String strTabs = BaseFuncLib.CreateTabs(tabs);

			List<XmlNode> listFields = new List<XmlNode>();
			XmlNode xml_field;
			foreach (XmlNode xml_node in xml_table.SelectNodes("./Field"))
			{
				xml_field = xml_node;
				// Only fields whose FldFilter is exactly "1" are kept, in document order; a Field
				// without that attribute throws.
				if (xml_field.Attributes["FldFilter"].Value.Equals("1"))
				{
					listFields.Add(xml_field);
				}
			}

			for (int i = 0; i < listFields.Count; i++)
			{
				xml_field = listFields[i];
				// An even index starts a new row and first closes the previous one, except at
				// index 0. With three fields: i=0 opens row one, i=1 joins it, i=2 closes it and
				// opens row two.
				if (i % 2 == 0)
				{
					if (i != 0)
					{
						strConent += strTabs + "</tr>\r\n";
					}
					strConent += strTabs + "<tr height=\"25px\">\r\n";
				}
				strConent += strTabs + "	<td width=\"20%\" class=\"Caption\" id=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value + "_caption\" name=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value + "_caption\">\r\n";
				strConent += strTabs + "		" + xml_field.Attributes["FldCaption"].Value + "&nbsp;\r\n";
				strConent += strTabs + "		<a href=\"#\" onclick=\"" + xml_table.Attributes["TblName"].Value + "_query_addnew_onclick(this);return false;\">\r\n";
				strConent += strTabs + "			<img src=\"../images/new.gif\" border=\"0\" alt=\"增加条件\" />\r\n";
				strConent += strTabs + "		</a>\r\n";
				strConent += strTabs + "	</td>\r\n";
				// The condition cell is left empty; its id and name are built from the table and
				// field names, matching the caption cell.
				strConent += strTabs + "	<td width=\"30%\" class=\"Note\" id=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value + "_con\" name=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value + "_con\"></td>\r\n";
			}
			// An even count ends on a full row, so only the closing tag is needed. An odd count
			// leaves one pair of cells free, which blank caption and note cells fill before the
			// row is closed.
			if (listFields.Count % 2 == 0)
			{
				strConent += strTabs + "</tr>\r\n";
			}
			else
			{
				strConent += strTabs + "	<td width=\"20%\" class=\"Caption\">&nbsp;</td>\r\n";
				strConent += strTabs + "	<td width=\"30%\" class=\"Note\">&nbsp;</td>\r\n";
				strConent += strTabs + "</tr>\r\n";
			}
			return strConent;
		}
		#endregion
		#region IsShowFldQuerySimplePart(XmlNode xml_table)
		/// <summary>
		/// Returns true at the first field whose FldSimpleFilter is "1", and false when no field
		/// qualifies or the table has no Field children.
		/// </summary>
		public static bool IsShowFldQuerySimplePart(XmlNode xml_table)
		{
			foreach (XmlNode xml_item in xml_table.SelectNodes("./Field"))
			{
				if (xml_item.Attributes["FldSimpleFilter"].Value.Equals("1"))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		#region CreateFldQueryServerScriptBySimplePart(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
		public static String CreateFldQueryServerScriptBySimplePart(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
		{
			if (!IsShowFldQuerySimplePart(xml_table))
			{
				return String.Empty;
			}

			String strConent = String.Empty;

			String strTabs = BaseFuncLib.CreateTabs(tabs); ;

			// The field list is selected once, then both looped over and passed to GetField, which
			// gets the full list along with each field.
			XmlNodeList fieldsNodeList = xml_table.SelectNodes("./Field");
			foreach (XmlNode xml_item in fieldsNodeList)
			{
				if (xml_item.Attributes["FldSimpleFilter"].Value.Equals("1"))
				{
					// Each flagged field is rendered by GetField with 0 and "addnew", and strTabs
					// goes only in front of each returned piece.
					strConent += strTabs + GetField(tablesNodeList, xml_table, fieldsNodeList, xml_item, 0, "addnew");
				}
			}
			return strConent;
		}
		#endregion
	}
}
