/*
 * Turns form-designer control lists into the text of an ASP.NET flow-form page, registers or
 * removes that page as a program in the program library, and offers helpers that query a
 * configured database into XML, copy HTML resources and compile C# in memory. The page text is
 * built from parts that must be joined in order. GenPageHead opens a server code block and an
 * if(dataset != null) brace. GenSetDefaultValue and GenSetFieldValue emit statements inside that
 * brace, and GenSetValue emits its statements and then closes both the brace and the block. Each
 * part names its generated variables with a different infix (none, _field_, _setfield_), so the
 * parts share one page scope without clashing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using JALSALIA.Common;
using System.IO;
using static Share;
using System.Data.OleDb;
using System.Data;
using System.Text;
using System.Data.Linq;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using JALSALIA.Extensions.Workflow;
using Member = JALSALIA.Extensions.Member;
using JALSALIA.Members;
using Members = JALSALIA.Members;
using System.Reflection;
using System.Configuration;
using System.Globalization;
using JALSALIA.ProgramLibrary;
using ProgramLibrary = JALSALIA.ProgramLibrary;


namespace PlatformApplications.PageDesigner
{
    public class PageFactory
    {
        /// <summary>
        /// Upserts by Code: the first program whose Code matches is updated, and if none matches a
        /// new one is inserted. On update only Explain, Title and URL are overwritten with the code
        /// and url, so all other stored fields keep their values.
        /// </summary>
        public static void InstallAppliction(string code, string url)
        {
            Program program = ProgramLibrary.Instance.GetPrograms().Where(p => p.Code == code).FirstOrDefault();

            if (program == null)
            {
                // A new program uses the code as both title and explanation, has the root
                // department as manager, and gets the fixed "flowpage" program sort and a fixed
                // category label.
                program = new Program();
                program.Code = code;
                program.Explain = code;
                program.FlowSort = string.Empty;
                // Manager holds the root department's ID as a string.
                program.Manager = Members.Instance.GetRootDept().ID.ToString();
                program.ProgramSort = "flowpage";
                program.Sort = "流程表单";
                program.Title = code;
                program.URL = url;

                ProgramLibrary.Instance.InsertProgram(program);
            }
            else
            {
                program.Explain = code;
                program.Title = code;
                program.URL = url;

                ProgramLibrary.Instance.UpdateProgram(program);
            }
        }

        /// <summary>
        /// Deletes only the first program with a matching Code; when none matches the call does
        /// nothing.
        /// </summary>
        public static void UninstallApplication(string code)
        {
            Program program = ProgramLibrary.Instance.GetPrograms().Where(p => p.Code == code).FirstOrDefault();
            if (program != null)
            {
                ProgramLibrary.Instance.DeleteProgram(program);
            }
        }

        /// <summary>
        /// Emits the page directives, a server-side CanSetDefaultValue helper and the opening of
        /// the data block. In the emitted page CanSetDefaultValue is true only for a non-null cell
        /// whose Value is empty and whose status is Write or ReadOnly. The returned text ends
        /// inside an open "&lt;%" block and an unclosed if brace, which GenSetValue later closes.
        /// </summary>
        public static string GenPageHead(string tableName, string title)
        {
            // The emitted page reads its parameters from the XElement in Session["params"]. title
            // must contain a dot, because Topic is tableName plus the segment after the first dot:
            // tableName "Leave" with title "flow.Request" gives "Leave.Request".
            string[] pageHead ={
                                   "<%@ page language=\"C#\"%>"
                                  ,"<%@ Import NameSpace=\"System.Xml.Linq\"%>"
                                  ,"<%@ Import NameSpace=\"System.Xml.XPath\"%>"
                                  ,"<%@ Import NameSpace=\"JALSALIA.Extensions.Workflow\"%>"
                                  ,"<%@ Import NameSpace=\"JALSALIA.Workflow\"%>"
                                  ,""
                                  ,"<script type=\"text/C#\" runat=\"server\">"
                                  ,"private bool CanSetDefaultValue(FrameworkUtility.FormParam.FormDataSet.FormCell Cell) {"
                                  ,"".PadLeft(4,' ') + "return Cell != null && string.IsNullOrEmpty(Cell.Value) && (Cell.Status == FieldStatusType.Write || Cell.Status == FieldStatusType.ReadOnly);"
                                  ,"}"
                                  ,"</script>"
                                  ,"<%"
                                  ,"var FormParam = new FrameworkUtility.FormParam((XElement)Session[\"params\"]);"
                                  ,string.Format("FormParam.Topic = \"{0}.{1}\";",tableName,title.Split('.')[1])
                                  ,string.Format("var dataset = FormParam.DataSets.GetDataSet(\"{0}\");",tableName)
                                  ,"if(dataset != null){"
                                  , ""
                                  ,"".PadLeft(4,' ') + "var row = dataset.GetRow();"
                                  
            };
            return string.Join("\n",pageHead);
        }

        /// <summary>
        /// For each control, emits a block that fetches the row cell for the control's field and,
        /// when CanSetDefaultValue allows, sets that field's DefaultValue. Field must contain a
        /// dot, and the segment after the first dot is the column name: table "Leave" with Field
        /// "Leave.Days" gives the cell variable Leave_Days. Listing the same field twice would
        /// declare the same variable twice in the generated page.
        /// </summary>
        public static string GenSetDefaultValue(string tableName, IEnumerable<JALSALIAFlowControl> ctrlSet)
        {
            List<string> scriptList = new List<string>();
            scriptList.Add(Indent(4)+"//设置默认值");
            foreach (JALSALIAFlowControl c in ctrlSet)
            {
                 // Word and Excel controls default to TxtValue wrapped in quotes, or to a fixed
                 // template document path when TxtValue is empty; every other control takes
                 // TxtValue as a C# expression.
                 switch (c.CtrlName)
                 {
                     case "JALSALIAFlowWord":
                         scriptList.Add(string.Join("\n", new string[]{  
                             Indent(4)+string.Format("var {0}_{1} = row.GetCell(\"{1}\");",tableName,c.Field.Split('.')[1])
                             ,Indent(4)+"if(CanSetDefaultValue("+tableName+"_"+c.Field.Split('.')[1]+")){"
                             ,Indent(8)+string.Format("dataset.GetField(\"{0}\").DefaultValue = {1};",c.Field.Split('.')[1],string.IsNullOrEmpty(c.TxtValue) ? "\"/PublicFunction/FlowHTC/Archives.doc\"" :"\"" + c.TxtValue + "\"")
                             ,Indent(4)+"}"
                             ,""
                         }));
                         break;
                     // Same shape as the Word case, with an .xls template as the fallback.
                     case "JALSALIAFlowExcel":
                         scriptList.Add(string.Join("\n", new string[]{
                             Indent(4)+string.Format("var {0}_{1} = row.GetCell(\"{1}\");",tableName,c.Field.Split('.')[1])
                             ,Indent(4)+"if(CanSetDefaultValue("+tableName+"_"+c.Field.Split('.')[1]+")){"
                             ,Indent(8)+string.Format("dataset.GetField(\"{0}\").DefaultValue = {1};",c.Field.Split('.')[1],string.IsNullOrEmpty(c.TxtValue) ? "\"/PublicFunction/FlowHTC/Book1.xls\"" :"\"" + c.TxtValue + "\"")
                             ,Indent(4)+"}"
                             ,""
                         }));
                         break;
                     // TxtValue is pasted unquoted as C# code after single quotes are turned into
                     // double quotes. So 'abc' becomes the string literal "abc" and DateTime.Now
                     // stays an expression. An empty TxtValue yields string.Empty.
                     default:
                         scriptList.Add(string.Join("\n", new string[]{
                             Indent(4)+string.Format("var {0}_{1} = row.GetCell(\"{1}\");",tableName,c.Field.Split('.')[1])
                             ,Indent(4)+"if(CanSetDefaultValue("+tableName+"_"+c.Field.Split('.')[1]+")){"
                             ,Indent(8)+string.Format("dataset.GetField(\"{0}\").DefaultValue = {1};",c.Field.Split('.')[1],string.IsNullOrEmpty(c.TxtValue) ? "string.Empty" : c.TxtValue.Replace("'","\""))
                             ,Indent(4)+"}"
                             ,""
                         }));
                         break;
                 }
            }
            // Each block ends with an empty element, so joining with newlines leaves a blank line
            // between blocks.
            return string.Join("\n", scriptList.ToArray());
        }

        /// <summary>
        /// Emits, for HTML editor, Word, Excel and file-upload controls, code that looks up the
        /// dataset field and sets its ControlType; other controls produce nothing. The emitted code
        /// checks the field for null before setting anything.
        /// </summary>
        public static string GenSetFieldValue(string tableName, IEnumerable<JALSALIAFlowControl> ctrlSet)
        {
            StringBuilder script = new StringBuilder();
            script.Append(Indent(4)+"//设置字段属性\n");
            foreach (JALSALIAFlowControl c in ctrlSet)
            {
                 // Only the HTML editor also gets an ExtendedProperty. It is computed when the
                 // page runs: FileSystemUtility.GetFilesPath of
                 // Share.IO.GetNewTempRelativePath(Session["memid"]), followed by "/" and the
                 // column name.
                 if (c.CtrlName	== "JALSALIAFlowHtmlEditor")
                 {
                     script.Append("".PadLeft(4, ' ') + string.Format("var {0}_field_{1} = dataset.GetField(\"{1}\");\n", tableName, c.Field.Split('.')[1]));
                     script.Append("".PadLeft(4, ' ') + "if(" + tableName + "_field_" + c.Field.Split('.')[1] + " != null){\n");
                     script.Append("".PadLeft(8, ' ') + string.Format("{0}_field_{1}.ControlType = \"flowhtmleditor\";", tableName, c.Field.Split('.')[1]) + "\n");
                     script.Append("".PadLeft(8, ' ') + string.Format("{0}_field_{1}.ExtendedProperty = FileSystemUtility.GetFilesPath(Share.IO.GetNewTempRelativePath(Session[\"memid\"].ToString())) + @\"/{1}\";", tableName, c.Field.Split('.')[1]) + "\n");
                     script.Append("".PadLeft(4, ' ')+"}\n");
                     script.Append("\n");
                 } 

                 // Each CtrlName matches at most one of these checks, so each control adds at most
                 // one block.
                 if (c.CtrlName == "JALSALIAFlowWord")
                 {
                     script.Append("".PadLeft(4, ' ') + string.Format("var {0}_field_{1} = dataset.GetField(\"{1}\");\n", tableName, c.Field.Split('.')[1]));
                     script.Append("".PadLeft(4, ' ') + "if(" + tableName + "_field_" + c.Field.Split('.')[1] + " != null){\n");
                     script.Append("".PadLeft(8, ' ') + string.Format("{0}_field_{1}.ControlType = \"flowword\";", tableName, c.Field.Split('.')[1]) + "\n");
                     script.Append("".PadLeft(4, ' ') + "}\n");
                     script.Append("\n");
                 }

                 if (c.CtrlName == "JALSALIAFlowExcel")
                 {
                     script.Append("".PadLeft(4, ' ') + string.Format("var {0}_field_{1} = dataset.GetField(\"{1}\");\n", tableName, c.Field.Split('.')[1]));
                     script.Append("".PadLeft(4, ' ') + "if(" + tableName + "_field_" + c.Field.Split('.')[1] + " != null){\n");
                     script.Append("".PadLeft(8, ' ') + string.Format("{0}_field_{1}.ControlType = \"flowexcel\";",tableName, c.Field.Split('.')[1]) + "\n");
                     script.Append("".PadLeft(4, ' ') + "}\n");
                     script.Append("\n");
                 }

                 if (c.CtrlName == "JALSALIAFlowFileUpload")
                 {
                     script.Append("".PadLeft(4, ' ') + string.Format("var {0}_field_{1} = dataset.GetField(\"{1}\");\n", tableName, c.Field.Split('.')[1]));
                     script.Append("".PadLeft(4, ' ') + "if(" + tableName + "_field_" + c.Field.Split('.')[1] + " != null){\n");
                     script.Append("".PadLeft(8, ' ') + string.Format("{0}_field_{1}.ControlType = \"flowuploadfile\";", tableName, c.Field.Split('.')[1]) + "\n");
                     script.Append("".PadLeft(4, ' ') + "}\n");
                     script.Append("\n");
                 }
            }

            return script.ToString();
        }

        /// <summary>
        /// Emits code that rewrites stored cell values for display, then closes the if brace and
        /// the "&lt;%" block opened by GenPageHead, so it must be the last server-code part. At
        /// page run time, non-empty link, Word and Excel values go through Share.IO.GetDownloadUrl.
        /// Missing or empty cells are left unchanged.
        /// </summary>
        public static string GenSetValue(string tableName, IEnumerable<JALSALIAFlowControl> ctrlSet)
        {
            StringBuilder script = new StringBuilder();
            script.Append(Indent(4) + "//设置值\n");
            // Holds the generated variable name, e.g. Leave_setfield_Memo for table Leave and
            // Field "Leave.Memo".
            string _FieldName;
            foreach (JALSALIAFlowControl c in ctrlSet)
            {
                 //超链接获取数据
                 if (c.CtrlName == "JALSALIAFlowLink")
                 {
                     _FieldName = string.Format("{0}_setfield_{1}", tableName, c.Field.Split('.')[1]);
                     script.Append(string.Format(Indent(4) + "var {0} = row.GetCell(\"{1}\");\n", _FieldName, c.Field.Split('.')[1]));
                     script.Append(Indent(4) + "if(" + _FieldName + " != null && !string.IsNullOrEmpty(" + _FieldName + ".Value)){\n");
                     script.Append(Indent(8) + string.Format("{0}.Value = Share.IO.GetDownloadUrl({0}.Value);",_FieldName) + "\n");
                     script.Append(Indent(4) + "}\n");
                     script.Append("\n");
                 }
                 //word控件获取值
                 if (c.CtrlName == "JALSALIAFlowWord")
                 {
                     _FieldName = string.Format("{0}_setfield_{1}", tableName, c.Field.Split('.')[1]);
                     script.Append(string.Format(Indent(4) + "var {0} = row.GetCell(\"{1}\");\n", _FieldName, c.Field.Split('.')[1]));
                     script.Append(Indent(4) + "if(" + _FieldName + " != null && !string.IsNullOrEmpty(" + _FieldName + ".Value)){\n");
                     script.Append(Indent(8) + string.Format("{0}.Value = Share.IO.GetDownloadUrl({0}.Value);", _FieldName) + "\n");
                     script.Append(Indent(4) + "}\n");
                     script.Append("\n");
                 }

                  //exce控件获取值
                 if (c.CtrlName == "JALSALIAFlowExcel")
                 {
                     _FieldName = string.Format("{0}_setfield_{1}", tableName, c.Field.Split('.')[1]);
                     script.Append(string.Format(Indent(4) + "var {0} = row.GetCell(\"{1}\");\n", _FieldName, c.Field.Split('.')[1]));
                     script.Append(Indent(4) + "if(" + _FieldName + " != null && !string.IsNullOrEmpty(" + _FieldName + ".Value)){\n");
                     script.Append(Indent(8) + string.Format("{0}.Value = Share.IO.GetDownloadUrl({0}.Value);", _FieldName) + "\n");
                     script.Append(Indent(4) + "}\n");
                     script.Append("\n");
                 }

                 // HTML editor content goes to Share.IO.GetDisplayHTML together with the flow
                 // instance base path plus "files/" and the column name.
                 if (c.CtrlName == "JALSALIAFlowHtmlEditor")
                 {
                     _FieldName = string.Format("{0}_setfield_{1}", tableName, c.Field.Split('.')[1]);
                     script.Append(Indent(4) + string.Format("var {0} = row.GetCell(\"{1}\");\n", _FieldName, c.Field.Split('.')[1]));
                     script.Append(Indent(4) + "if(" + _FieldName + " != null && !string.IsNullOrEmpty(" + _FieldName + ".Value)){\n");
                     script.Append(Indent(8) + string.Format("{0}.Value = Share.IO.GetDisplayHTML(FormParam.FlowInstance.GetBasePath() + \"files/{1}\",{0}.Value);",_FieldName,c.Field.Split('.')[1]) + "\n");
                     script.Append(Indent(4) + "}\n");
                     script.Append("\n");
                 }
            }

            // Closes the if(dataset != null) brace from GenPageHead and then its server block;
            // this happens even when ctrlSet is empty.
            script.Append("}\n");
            script.Append("%>\n");
            return script.ToString();
            
        }

        /// <summary>
        /// Emits a client script block, wrapped in HTML comment markers, with an empty LoadScript
        /// and a SubmitScript that returns true.
        /// </summary>
        public static string GenDefaultJavaScript()
        {
            string[] defaultScript = {
                                      "<script type=\"text/javascript\">",
                                      "<!--",
                                      "function LoadScript(){",
                                      "}",
                                      "",
                                      "function SubmitScript(){",
                                      "   return true;",
                                      "}",
                                      "",
                                      "-->",
                                      "</script>"
                                     };
            return string.Join("\n", defaultScript);
        }

        /// <summary>
        /// Returns a server expression that calls FrameworkUtility.ShowFormHead with the page's
        /// FormParam.Step and a department name fixed as a string literal when the page is
        /// generated. The name is the Name attribute of the first node from
        /// Member.Members.DescendantsAndSelf().
        /// </summary>
        public static string GenFormTitle()
        {
            // Needs a current HTTP session that holds MemID, or reading it throws.
            Guid _MemId = Share.ID.GetIdByString(HttpContext.Current.Session["MemID"].ToString());

            string DeptName = Member.Members.DescendantsAndSelf().FirstOrDefault().Attribute("Name").Value;

            return "<%=JALSALIA.Extensions.Workflow.FrameworkUtility.ShowFormHead(FormParam.Step,\"" + DeptName + "\")%>";

        }

        /// <summary>
        /// Emits the head of a stand-alone print page that, at run time, loads the task named by
        /// the taskid request value and takes its flow, step and flow instance. It picks the flow's
        /// master dataset and finds the instance table with that name, ignoring case. When the
        /// table is missing or empty it writes a no-data message and ends the response; otherwise
        /// it exposes the first row as Row and renders the form head with the root department's
        /// name. Unlike GenPageHead's output, the emitted server block is already closed.
        /// </summary>
        public static string GenPrintForm()
        {
            string[] HeadFormat =
            {
            "<%@ page language=\"C#\"%>",
            "<%@ Import NameSpace=\"System.Data\"%>",
            "<%@ Import NameSpace=\"System.Data.Linq\"%>",
            "<%@ Import NameSpace=\"System.Xml.Linq\"%>",
            "<%@ Import NameSpace=\"System.Xml.XPath\"%>",
            "<%@ Import NameSpace=\"JALSALIA.Extensions.Workflow\"%>",
            "<%@ Import NameSpace=\"JALSALIA.Workflow\"%>",
            "",
            "<%",
            Indent(4)+"HandcraftTask thisTask = HandcraftTaskFactory.Instance().Load(Request[\"taskid\"]);",
            Indent(4)+"Flow thisFlow = thisTask.Flow;",
            Indent(4)+"HandcraftStep thisStep = (HandcraftStep)thisTask.Step;",
            Indent(4)+"FlowInstance thisFlowInstance = thisTask.FlowInstance;",
            "",
            Indent(4) + "var master_dataset = thisFlow.GetWfDataSets().Where(p => p.IsMaster).FirstOrDefault();",
            Indent(4) + "DataSet ds = thisFlowInstance.GetData();",
            Indent(4) + "DataTable table = null;",
            "",
            Indent(4) + "foreach (DataTable tb in ds.Tables) {",
            Indent(8) + "if (tb.TableName.ToLower() == master_dataset.DataSet.ToLower()) {",
            Indent(12) + "table = tb;",
            Indent(12) + "break;",
            Indent(8) + "}",
            Indent(4) + "}",
            "",
            Indent(4) + "if (table == null || table.Rows.Count == 0) {",
            Indent(8) + "Response.Write(\"没有找到数据\");",
            Indent(8) + "Response.End();",
            Indent(4) + "}",
            "",
            Indent(4) + "DataRow Row = table.Rows[0];",
            "%>",
            "<%=FrameworkUtility.ShowFormHead(thisStep, JALSALIA.Members.Instance.GetRootDept().Name)%>"
            };
            return string.Join("\n", HeadFormat);
        }

        #region 辅助函数
        /// <summary>
        /// Cuts a physical path down to a web path that starts at the separator before the first
        /// "Workflow", turning backslashes into slashes. For example, D:\site\Workflow\files\a.png
        /// becomes /Workflow/files/a.png. The match is case-sensitive, and a path without
        /// "Workflow" gives an empty string. The path must not start with "Workflow", because the
        /// start index would then be -1.
        /// </summary>
        private static string GetRelativePath(string path)
        {
            if (path.Contains("Workflow"))
            {
                return path.Substring(path.IndexOf("Workflow") - 1).Replace("\\", "/");
            }

            return "";
        }

        /// <summary>
        /// Returns width spaces; for example, Indent(8) gives eight spaces.
        /// </summary>
        private static string Indent(int width)
        {
            return "".PadLeft(width, ' ');
        }

        /// <summary>
        /// Expects a JSON array whose items map to T.
        /// </summary>
        public static IEnumerable<T> FromJson<T>(string json)
        {
            JavaScriptSerializer obj = new JavaScriptSerializer();
            return obj.Deserialize<IEnumerable<T>>(json);
        }

        /// <summary>
        /// 获取HTEML文件中的图片或者控件字符串
        /// </summary>
        /// <param name="RelativeTargetPath">目标文件相对路径(相对到VDir.txt父目录)</param>
        /// <param name="RelativeTempPath">源文件路径（转化为绝对路径）</param>
        /// <param name="HTML">网页字符串</param>
        /// <returns>返回新的HTML网页字符串</returns>
        public static string GetSaveHTML(string RelativeTargetPath, string RelativeTempPath, string HTML)
        {
            // Copies into the target folder each file under the temp folder, subfolders included,
            // whose display URL occurs in HTML, and replaces that URL with the copy's
            // /Workflow-relative path. Both folders are made to end in a backslash so file names
            // can be appended and the two paths compared case-insensitively. Nothing is copied
            // when the temp path is empty or equals the target. Files are placed flat in the
            // target with overwrite, so same-named files from different subfolders land on one
            // target file.
            string sourcePath = IO.GetAbsolutePath(RelativeTempPath);
            sourcePath = sourcePath.EndsWith(@"\") ? sourcePath : sourcePath + @"\";
            string targetPath = HttpContext.Current.Server.MapPath(RelativeTargetPath);
            targetPath = targetPath.EndsWith(@"\") ? targetPath : targetPath + @"\";
            // flag tracks whether the target folder exists. The folder is created only when the
            // first referenced file is found, so HTML that uses none of the temp files creates no
            // folder.
            bool flag = Directory.Exists(targetPath);

            if (!string.IsNullOrEmpty(RelativeTempPath) && sourcePath.ToLower() != targetPath.ToLower())
            {
                DirectoryInfo info = new DirectoryInfo(sourcePath);
                if (info.Exists == true)
                {
                    foreach (FileInfo file in info.GetFiles("*", SearchOption.AllDirectories))
                    {
                        string url = IO.GetDisplayUrl(IO.GetRelativePath(file.FullName));

                        if (HTML.IndexOf(url) < 0)
                            continue;

                        if (!flag)
                        {
                            flag = Directory.CreateDirectory(targetPath).Exists;
                        }

                        // If the target path does not contain "Workflow", GetRelativePath returns
                        // an empty string and the URL is replaced with nothing.
                        HTML = HTML.Replace(url, GetRelativePath(file.CopyTo(targetPath + file.Name, true).FullName));
                    }
                }
            }
            return HTML;
        }

        /// <summary>
        /// Builds and runs a query on sTable where column sAssociated equals sValue, optionally
        /// narrowed by sCondition, and returns the rows as XML. A first query with the always-false
        /// condition 1 = 2 returns no rows but reveals the column's data type, which decides how
        /// sValue is written into the filter. Numeric, date, and char or string columns are
        /// handled. Any other type, or a numeric column with a value that does not parse, returns
        /// an empty string.
        /// </summary>
        public static string GetGridData(string vDatabaseLink,string sTable,string sAssociated,string sValue,string sCondition)
        {
            var connectionStrings = ConfigurationManager.ConnectionStrings[vDatabaseLink].ConnectionString;
            // Parsed only to read the OLE DB Provider for the date case.
            OleDbConnectionStringBuilder ConnectionStrings = new OleDbConnectionStringBuilder(connectionStrings);
            string sql = "";

            sql = string.Format("select {0} from {1} where 1 = 2", sAssociated, sTable);
            bool flag = false;
            // Doubling apostrophes keeps a quoted value intact, so O'Brien becomes 'O''Brien'; a
            // null sValue becomes an empty string.
            string quotedValue = (sValue ?? "").Replace("'", "''");

            DataTable table1 = Dao.ExecSelelctQuery(sql, vDatabaseLink, null, null);
            if (new string[7] { "Decimal", "Double","Int32","Int64","Int16","Single","Byte"}.Contains(table1.Columns[0].DataType.Name))
            {
                decimal number;
                // The number is parsed with invariant culture, so "12.5" passes and "12,5" fails.
                // On success the original text is inserted without quotes.
                sql = decimal.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    ? string.Format("select * from {0} where {1} = {2}", sTable, sAssociated,sValue)
                    : "";
                flag = true;
            }
            if (table1.Columns[0].DataType.Name == "DateTime")
            { 
                // With the sqloledb provider, a row matches when datediff in seconds is zero, that
                // is, equal to the second. Other providers get a fixed date literal in place of
                // sValue.
                if (ConnectionStrings.Provider == "sqloledb")
                {
                    sql = string.Format("select * from {0} where datediff(s,{1},'{2}') = 0", sTable, sAssociated, quotedValue);
                }
                else
                {
                    sql = string.Format("select * from {0} where {1} = '1978-1-22'", sTable, sAssociated);
                }
                flag = true;
            }
            if (new string[2] { "Char", "String"}.Contains(table1.Columns[0].DataType.Name))
            {
                sql = string.Format("select * from {0} where {1} = '{2}'", sTable, sAssociated,quotedValue);
                flag = true;
            }

            // flag stays false for unsupported column types, and an empty sql marks a numeric
            // value that did not parse.
            if (!flag || string.IsNullOrEmpty(sql))
            {
                return "";
            }
            if (!string.IsNullOrEmpty(sCondition))
            {
                // Wrapping the extra condition in parentheses keeps an OR inside it from escaping
                // the equality filter.
                sql += string.Format(" and ({0})",sCondition);
            }
            // Output shape: <Data><Row index="1"><Column>value</Column>...</Row>...</Data>. Rows
            // are numbered from 1 in result order, and element names come from column names.
            XElement Data = new XElement("Data");
            try
            {
                int index = 1;
                DataTable table = Dao.ExecSelelctQuery(sql, vDatabaseLink, null, null);
               
                foreach (DataRow row in table.Rows)
                {
                    XElement Row = new XElement("Row"
                                                , new XAttribute("index", index)); //行信息
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        XElement element = new XElement(table.Columns[i].ColumnName);
                        if (string.IsNullOrEmpty(row[i].ToString()))
                        {
                            element.Value = "";
                        }
                        else
                        {
                            DateTime date;
                            // Any value that DateTime.TryParse accepts under the current culture,
                            // whatever the column type, is rewritten as yyyy-MM-dd HH:mm, which
                            // drops seconds. Empty and DBNull values give empty elements.
                            if (DateTime.TryParse(row[i].ToString(), out date))
                            {
                                element.Value = string.Format("{0:yyyy-MM-dd HH:mm}", date);
                            }
                            else
                            {
                                element.Value = row[i].ToString();
                            }
                        }
                        Row.Add(element);
                    }

                    Data.Add(Row);
                    index++;
                }
            }
            catch (Exception)
            {
                // Any failure while running the query or building the XML, such as a column name
                // that is not a valid XML name, returns an empty string. The type-probe query
                // above runs outside this try.
                return "";
            }
            return Data.ToString();
        }

        /// <summary>
        /// Runs vSql as given against the named connection string. It returns the rows in the same
        /// XML shape and value formatting as GetGridData, or an empty string on any exception.
        /// </summary>
        public static string GetExecuteSQLValue(string vDataBaseLink, string vSql)
        {
            XElement Data = new XElement("Data");
            try
            {
                int index = 1;
                DataTable table = Dao.ExecSelelctQuery(vSql, vDataBaseLink, null, null);

                foreach (DataRow row in table.Rows)
                {
                    XElement Row = new XElement("Row"
                                                , new XAttribute("index", index)); //行信息
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        XElement element = new XElement(table.Columns[i].ColumnName);
                        if (string.IsNullOrEmpty(row[i].ToString()))
                        {
                            element.Value = "";
                        }
                        else
                        {
                            DateTime date;
                            if (DateTime.TryParse(row[i].ToString(), out date))
                            {
                                element.Value = string.Format("{0:yyyy-MM-dd HH:mm}", date);
                            }
                            else
                            {
                                element.Value = row[i].ToString();
                            }
                        }
                        Row.Add(element);
                    }

                    Data.Add(Row);
                    index++;
                }
            }
            catch (Exception)
            {
                return "";
            }
            return Data.ToString();
        }

        /// <summary>
        /// Compiles code into an in-memory library with the C# CodeDOM provider, adding each entry
        /// of refAssemblies as a reference. It returns null when there is any compile error, so the
        /// caller never receives the error list; warnings alone still return the results.
        /// </summary>
        public static System.CodeDom.Compiler.CompilerResults DynamicAssembly(string code, string[] refAssemblies)
        {
             //指定编译单元
            System.CodeDom.CodeSnippetCompileUnit unit = new System.CodeDom.CodeSnippetCompileUnit(code);
            

            //C#编译
            System.CodeDom.Compiler.CodeDomProvider provider = new Microsoft.CSharp.CSharpCodeProvider();

            //指定编译参数
            System.CodeDom.Compiler.CompilerParameters param = new System.CodeDom.Compiler.CompilerParameters();


            param.GenerateExecutable = false;
            // No assembly file is written; the compiled assembly is taken from the returned
            // results.
            param.GenerateInMemory = true;

            foreach(string asmly in refAssemblies)
            {
                 param.ReferencedAssemblies.Add(asmly);
            }


            //编译
            System.CodeDom.Compiler.CompilerResults result = provider.CompileAssemblyFromDom(param, unit);

            if (result.Errors.HasErrors)
                return null;
            else
                return result;
        }

        /// <summary>
        /// Builds a reference list for compilation. It starts with fixed framework assembly names,
        /// adds each .dll directly in the RelativeSearchPath folder except those whose full path
        /// contains either excluded name, and then adds each .dll directly in the dynamic
        /// directory. Subfolders are not searched. The framework entries are bare file names while
        /// the rest are full paths, and the result fits DynamicAssembly's refAssemblies.
        /// </summary>
        public static string[] GetAssemblies()
        {
            string defaultAssemblies = "mscorlib.dll;System.dll;System.Configuration.dll;system.data.dll;system.xml.dll;System.Xml.Linq.dll";
            DirectoryInfo dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.RelativeSearchPath);
            foreach(FileInfo info in dirInfo.GetFiles())
            {
                // The exclusion checks run on the whole lower-cased path, so a folder name
                // containing an excluded name also excludes every file in it.
                if(!string.IsNullOrEmpty(info.Extension) && info.Extension.ToLower() == ".dll" && info.FullName.ToLower().IndexOf("jalsalia.framework.dll") == -1 && info.FullName.ToLower().IndexOf("toolbox.dll") == -1)
                {
                    defaultAssemblies += ";" + info.FullName;
                }
            }

            dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.DynamicDirectory);
            foreach (FileInfo info in dirInfo.GetFiles())
            {
                if (!string.IsNullOrEmpty(info.Extension) && info.Extension.ToLower() == ".dll")
                {
                    defaultAssemblies += ";" + info.FullName;
                }
            }

            // Entries are joined with semicolons and split back apart; RemoveEmptyEntries drops
            // any empty pieces.
            return defaultAssemblies.Split(new string[] { ";" },StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}
