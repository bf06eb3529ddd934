/*
 * Tests for the datasheet project generator and its helper library. DatasheetTests runs generation
 * in-process against a hand-built HttpContext whose session holds the generator's state, then
 * checks the written pages, script fragments, file writing, foreign-key lookups and the session
 * counter. DatasheetSiteTests instead asks the running site's start page to generate a project,
 * then posts to the generated save handlers and reads the generated pages back, checking the
 * database rows. In both classes, Linked first checks that every .aspx or .ashx name mentioned in
 * the output is a written file, and only then are the expected file names checked.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using DatasheetManage;
using Xunit;

/// <summary>
/// xUnit creates one instance per test, so the constructor starts the test database before each
/// test and Dispose clears the static HttpContext after it.
/// </summary>
public class DatasheetTests : IDisposable
{
    public DatasheetTests()
    {
        // 数据库先于测试方法启动：Mono 编译引用 Conn.conn 的方法时即初始化 Conn，读取连接字符串
        TestDatabase.Start();
    }

    public void Dispose()
    {
        // HttpContext.Current is static, so a session built by Session() would otherwise stay
        // visible to later tests, including the counter that GetTempNumber keeps there.
        HttpContext.Current = null;
    }

    // 生成器将其状态保存在当前请求的会话中
    static void Session()
    {
        // The response writes to TextWriter.Null, so anything written to it while generating is
        // thrown away.
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        // Each call builds a new, empty SessionStateItemCollection (in-proc, cookie mode, not
        // read-only). Calling Session() again therefore resets all session state, which the
        // GetTempNumber test relies on when it expects "1" again.
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
    }

    static string Folder()
    {
        // The "N" format gives the GUID as 32 hex digits without dashes, so each call gets its own
        // folder under the temp path.
        string folder = Path.Combine(Path.GetTempPath(), "ds_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // 站点的示例项目，供测试修改
    internal static XmlDocument Sample()
    {
        // CodeBase is a URI, so it is turned into a local path through Uri.LocalPath. The loop
        // then walks up parent folders until one holds a "web" folder. If none does,
        // GetDirectoryName ends at null and Path.Combine throws.
        string root = Path.GetDirectoryName(new Uri(typeof(DatasheetTests).Assembly.CodeBase).LocalPath);
        while (!Directory.Exists(Path.Combine(root, "web"))) root = Path.GetDirectoryName(root);
        XmlDocument xml = new XmlDocument();
        // The file is loaded afresh on every call, so each test may change its copy freely.
        xml.Load(Path.Combine(root, "web", "DatasheetManage", "Project", "Sample.xml"));
        return xml;
    }

    // 生成项目；返回所写的文件
    static string[] Generate(XmlDocument project, out string log)
    {
        Session();
        // The edited project is saved as project.xml, and its output goes to the "out" subfolder
        // of the same new temp folder.
        string folder = Folder(), file = Path.Combine(folder, "project.xml");
        project.Save(file);
        // Create takes the saved project file and the output folder. The string it returns is
        // passed out as the log.
        log = Create_Project.Create(file, Path.Combine(folder, "out"));
        // ScriptBuilder.ProjectNode is shared static state, so it must be null again after Create;
        // otherwise one project's node would carry over into the next generation.
        Assert.Null(ScriptBuilder.ProjectNode);
        return Linked(Path.Combine(folder, "out"));
    }

    // 生成项目的文件，先检查各文件所链接的页面都已以该名称写出
    internal static string[] Linked(string folder)
    {
        // Only bare file names are kept, so they can be compared directly with the page names
        // found in the file text.
        string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
        // The pattern matches a word followed by ".as", then "h" or "p", then an optional "x". For
        // example, it catches "Customer_List.aspx" and "Dept_Expand.ashx" anywhere in any written
        // file. The query is lazy and runs only when Except enumerates it.
        var links = files.SelectMany(f => Regex.Matches(File.ReadAllText(Path.Combine(folder, f)), @"\w+\.as[hp]x?\b").Cast<Match>().Select(m => m.Value));
        // Distinct and Except leave every referenced name that was not written. A link to a page
        // outside the output folder also fails here.
        Assert.Empty(links.Distinct().Except(files));
        return files;
    }

    /// <summary>
    /// Turning off add and delete on Customer removes its AddNew page and Delete handler but keeps
    /// Edit. Making Dept a detail of Orders (master field OrderID, detail field ParentID) gives an
    /// expand handler and an Orders_Dept list, and no standalone tree page.
    /// </summary>
    [Fact]
    public void H1_table_settings_choose_the_pages()
    {
        XmlDocument project = Sample();
        XmlElement customer = (XmlElement)project.SelectSingleNode("//Table[@TblName='Customer']");
        customer.SetAttribute("TblAdd", "0");
        customer.SetAttribute("TblDelete", "0");
        // 主表下的树形表以可展开的行列出，主表的明细页将其展开
        XmlElement dept = (XmlElement)project.SelectSingleNode("//Table[@TblName='Dept']");
        dept.SetAttribute("TblMasterTbl", "Orders");
        dept.SetAttribute("TblMasterFld", "OrderID");
        dept.SetAttribute("TblDetailFld", "ParentID");
        string log;
        // Generate already runs Linked, so the checks below run only once every link in the output
        // resolves.
        string[] files = Generate(project, out log);
        Assert.DoesNotContain("Customer_AddNew.aspx", files);
        Assert.DoesNotContain("Customer_Delete.ashx", files);
        Assert.Contains("Customer_Edit.aspx", files);
        Assert.Contains("Dept_Expand.ashx", files);
        Assert.Contains("Orders_Dept_List.aspx", files);
        Assert.DoesNotContain("Dept_Tree.aspx", files);
    }

    [Fact]
    public void H2_cascade_load_script_of_a_checkbox_and_the_paging_head_of_a_list()
    {
        XmlNode table = Sample().SelectSingleNode("//Table[@TblName='Customer']");
        XmlElement province = (XmlElement)table.SelectSingleNode("Field[@FldName='Province']");
        // Both the field's FldHtmlTag and its Control type are set to checkbox, so the script
        // generator treats Province as a checkbox.
        province.SetAttribute("FldHtmlTag", "checkbox");
        ((XmlElement)province.SelectSingleNode("Control")).SetAttribute("type", "checkbox");
        // Province is the source field and City the dependent field. The load script is expected
        // to loop over all checkbox controls and end by calling Province's onchange handler with
        // the collected values.
        string script = ScriptSegment.GetLoadClientScript(table, province, table.SelectSingleNode("Field[@FldName='City']"), 1);
        Assert.Contains("\tfor (var i = 0;i < controls.length;i++)\r\n\t{\r\n", script);
        Assert.EndsWith("\t}\r\n\tCustomer_Province_onchange(values);\r\n", script);
        // 页大小不是数字时每页 10 条
        string head = NavigatorTool.CreateNavigatorHead("Customer", "rs_Customer", "Customer", "many", 0);
        // The page to return to is the table name plus "_List.aspx".
        Assert.Contains("string back_page = \"Customer_List.aspx\";", head);
        Assert.Contains("Record = string.IsNullOrEmpty(Request[\"Customer_pagesize\"]) ? 10 :", head);
    }

    [Fact]
    public void H2_a_lookup_checkbox_writes_balanced_code_and_keys_join_every_key_field()
    {
        // A live session is needed because the generator keeps its state there.
        Session();
        XmlNode table = Sample().SelectSingleNode("//Table[@TblName='Customer']");
        XmlNode city = table.SelectSingleNode("Field[@FldName='City']");
        // City is a lookup field, so its checkbox code reads the lookup table in ascending key
        // order.
        string code = ScriptSegment.GetCheckBox(null, table, table.SelectNodes("Field"), city, city.SelectSingleNode("Control"), 0, "addnew");
        Assert.Contains("select CityID,CityName from City order by CityID asc", code);
        // Only brace characters are counted, including any inside string literals. Equal counts
        // are taken as balanced generated code.
        Assert.Equal(code.Count(c => c == '{'), code.Count(c => c == '}'));
        ((XmlElement)table).SetAttribute("TblKey", "CustomerID,Name");
        // Each key field gets " asc", and the parts are joined with ", ".
        Assert.Equal("CustomerID asc, Name asc", ScriptSegment.CreateDefaultOrderby(table));
        // Each key field becomes "(Field = '...')" with the value taken from the variable
        // Customer_<Field>, and the parts are joined with " and ". Concatenating with "" turns a
        // null variable into a string. Replace doubles any single quotes in the value.
        Assert.Equal("(CustomerID = '\" + (\"\" + Customer_CustomerID).Replace(\"'\", \"''\") + \"') and (Name = '\" + (\"\" + Customer_Name).Replace(\"'\", \"''\") + \"')\"", ScriptSegment.CreateKeyWhereString(table));
    }

    [Fact]
    public void H3_CreateFile_writes_utf8_with_bom_where_the_path_names_it_and_foreign_keys_follow_their_master()
    {
        string folder = Folder();
        // The path uses a backslash, yet the test reads the file back through Path.Combine, so
        // CreateFile must write to that same file.
        BaseFuncLib.CreateFile(folder + "\\a.aspx", "页");
        // Expected bytes are the UTF-8 BOM (EF BB BF) followed by the three-byte UTF-8 form of the
        // one character written.
        Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, 0xE9, 0xA1, 0xB5 }, File.ReadAllBytes(Path.Combine(folder, "a.aspx")));
        XmlDocument xml = new XmlDocument();
        // The three attributes are parallel comma lists. "Orders" and "orders" differ only in
        // case.
        xml.LoadXml("<Table TblMasterTbl='Orders,Customer,orders' TblMasterFld='OrderID,CustomerID,OrderNo' TblDetailFld='OID,CID,ONo'/>");
        // "ORDERS" matches the first and third entries regardless of case, so the master fields at
        // those positions are joined as "OrderID,OrderNo".
        Assert.Equal("OrderID,OrderNo", BaseFuncLib.Get_Master_ForeignKeys("ORDERS", xml.DocumentElement));
        // The same matching positions in the detail list give "OID,ONo".
        Assert.Equal("OID,ONo", BaseFuncLib.Get_Detail_ForeignKeys("Orders", xml.DocumentElement));
        // A master not in the list gives an empty string, not null.
        Assert.Equal("", BaseFuncLib.Get_Detail_ForeignKeys("Dept", xml.DocumentElement));
        // A missing attribute and a null node both give an empty string.
        Assert.Equal("", BaseFuncLib.GetAttributeValue(xml.DocumentElement, "TblName"));
        Assert.Equal("", BaseFuncLib.GetAttributeValue(null, "TblName"));
    }

    [Fact]
    public void H3_Conn_executes_SQL_and_closes_its_connection_again()
    {
        // ExecuteSql returns the number of affected rows. The update changes nothing but still
        // counts the two City rows the test data has in that province.
        Assert.Equal(2, Conn.ExecuteSql("update dbo.City set CityName = CityName where ProvinceID = 2"));
        // Conn.conn is a shared static connection, and it must be back in the Closed state after
        // the call.
        Assert.Equal(System.Data.ConnectionState.Closed, Conn.conn.State);
    }

    [Fact]
    public void H3_CopyDirectory_copies_a_folder_with_its_subfolders_into_another()
    {
        string from = Folder(), to = Folder();
        Directory.CreateDirectory(Path.Combine(from, "sub", "empty"));
        File.WriteAllText(Path.Combine(from, "sub", "a.txt"), "a");
        // CopyDirectory puts the source folder itself inside the target, under its own name. It
        // copies files and also subfolders that are empty.
        BaseFuncLib.CopyDirectory(new DirectoryInfo(from), new DirectoryInfo(to));
        string copy = Path.Combine(to, Path.GetFileName(from));
        Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "sub", "a.txt")));
        Assert.True(Directory.Exists(Path.Combine(copy, "sub", "empty")));
    }

    [Fact]
    public void H3_GetTempNumber_counts_in_the_session_and_starts_again_after_10000()
    {
        Session();
        // In a new session the counter starts at 1 and goes up by one per call.
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
        Assert.Equal("2", BaseFuncLib.GetTempNumber());
        // A stored value above 10000 makes the next call start again at 1.
        HttpContext.Current.Session["DataSheetNumber"] = 10001;
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
        // A fresh session has no stored counter, so numbering starts again at 1.
        Session();
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
    }
}

/// <summary>
/// 经站点的开始页面（DatasheetManage/Create_Project.aspx）生成的数据表项目，并运行其保存处理程序与页面
/// </summary>
public class DatasheetSiteTests : IClassFixture<OrgSite>
{
    /// <summary>
    /// The shared site fixture: the base URL of the running site and an open database connection.
    /// </summary>
    readonly OrgSite _Site;

    public DatasheetSiteTests(OrgSite site)
    {
        _Site = site;
    }

    /// <summary>
    /// The form is a flat list of alternating names and values. An odd count makes form[i + 1]
    /// index past the end.
    /// </summary>
    string Post(string page, params string[] form)
    {
        System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
        for (int i = 0; i < form.Length; i += 2) values.Add(form[i], form[i + 1]);
        // Posts go to the H1 output folder under DatasheetManage/Project. UploadValues throws a
        // WebException on an error status, so a failing handler fails the test.
        return System.Text.Encoding.UTF8.GetString(new System.Net.WebClient().UploadValues(_Site.Url + "DatasheetManage/Project/H1/" + page, values));
    }

    object Scalar(string sql)
    {
        // Returns the first column of the first row, or null if there is no row.
        return new System.Data.SqlClient.SqlCommand(sql, _Site.Db).ExecuteScalar();
    }

    [Fact]
    public void H1_a_project_generated_through_the_start_page_saves_through_its_handlers_and_its_pages_show_what_they_saved()
    {
        // 示例项目（树形表、多选框字段、主从表），其树形表作为 Orders 的主表，
        // Orders 中一个字典项的多选框，以及客户上的树（CustomerTree，其表在此新建）
        XmlDocument project = DatasheetTests.Sample();
        XmlNode database = project.SelectSingleNode("//DataBase");
        XmlElement orders = (XmlElement)database.SelectSingleNode("Table[@TblName='Orders']");
        // Orders becomes a detail of Dept, joined from Dept.DeptID to Orders.OrderID.
        foreach (string[] set in new[] { new[] { "TblMasterTbl", "Dept" }, new[] { "TblMasterFld", "DeptID" }, new[] { "TblDetailFld", "OrderID" } }) orders.SetAttribute(set[0], set[1]);
        // The first Cities field in the project is copied into Orders as Grade, and its first
        // child is pointed at the CustomerGrade dictionary.
        XmlElement grade = (XmlElement)orders.AppendChild(database.SelectSingleNode("Table/Field[@FldName='Cities']").CloneNode(true));
        grade.SetAttribute("FldName", "Grade");
        ((XmlElement)grade.FirstChild).SetAttribute("DictCode", "CustomerGrade");
        // The Dept tree table is cloned and turned into CustomerTree, keyed on CustomerID. Its
        // nexus settings tie it to Customer, with Name as both parent and child text.
        XmlElement tree = (XmlElement)database.AppendChild(database.SelectSingleNode("Table[@TblName='Dept']").CloneNode(true));
        foreach (string[] set in new[] { new[] { "TblName", "CustomerTree" }, new[] { "TblKey", "CustomerID" }, new[] { "TblTreeChildFld", "CustomerID" }, new[] { "TblTreeNexusTbl", "Customer" },
            new[] { "TblTreeNexusChildFld", "CustomerID" }, new[] { "TblTreeNexusParentTextFld", "Name" }, new[] { "TblTreeNexusChildTextFld", "Name" } }) tree.SetAttribute(set[0], set[1]);
        // DeptID is removed and DeptName is renamed to CustomerID, which becomes the tree's key
        // field.
        tree.RemoveChild(tree.SelectSingleNode("Field[@FldName='DeptID']"));
        ((XmlElement)tree.SelectSingleNode("Field[@FldName='DeptName']")).SetAttribute("FldName", "CustomerID");
        // The CustomerTree table must exist in the site database before its generated pages and
        // handlers run.
        new System.Data.SqlClient.SqlCommand("CREATE TABLE dbo.CustomerTree (CustomerID int NOT NULL PRIMARY KEY, ParentID int NULL)", _Site.Db).ExecuteNonQuery();
        // BaseURI is the path Sample.xml was loaded from, so H1 sits beside it in the Project
        // folder, which the site serves as DatasheetManage/Project/H1.
        string folder = Path.Combine(Path.GetDirectoryName(new Uri(project.BaseURI).LocalPath), "H1");
        project.Save(folder + ".xml");
        try
        {
            // The site runs the generation itself. The project and path query values are relative
            // to DatasheetManage.
            new System.Net.WebClient().DownloadString(_Site.Url + "DatasheetManage/Create_Project.aspx?project=Project/H1.xml&path=Project/H1");
            // Subset requires every listed page to be among the written files. Linked first checks
            // that every referenced page exists.
            Assert.Subset(DatasheetTests.Linked(folder).ToHashSet(), new[] { "Dept_Tree.aspx", "Dept_Tree_Expand.ashx", "Dept_Main.aspx", "Dept_View.aspx", "Dept_Orders_List.aspx",
                "Orders_OrderItem_List.aspx", "CustomerTree_Tree.aspx", "Customer_Main.aspx", "Customer_Edit.aspx", "Customer_Edit_Save.ashx" }.ToHashSet());
            // 树形表的处理程序，及其上的树的节点表的处理程序，经 ADODB 写入并带键返回
            string added = Post("Dept_AddNew_Save.ashx", "Dept_ParentID", "1", "Dept_DeptName", "销售部", "Dept_back_page", "Dept_Main.aspx");
            // The new key is read back from the database by the values just posted, so it can be
            // matched against the handler's reply.
            object dept = Scalar("SELECT DeptID FROM dbo.Dept WHERE ParentID = 1 AND DeptName = N'销售部'");
            // After saving, the reply redirects to the main page with the new key in the query
            // string.
            Assert.Contains("location.href=\"Dept_Main.aspx?Dept_DeptID=" + dept + "&", added);
            // The row to change is picked by the Dept_DeptID_old field.
            Assert.Contains("修改成功", Post("Dept_Edit_Save.ashx", "Dept_DeptID_old", dept.ToString(), "Dept_ParentID", "1", "Dept_DeptName", "市场部", "Dept_back_page", "Dept_Main.aspx"));
            Assert.Equal("市场部", Scalar("SELECT DeptName FROM dbo.Dept WHERE DeptID = " + dept));
            added = Post("Customer_AddNew_Save.ashx", "Customer_Name", "甲公司", "Customer_Province", "1", "Customer_City", "1", "Customer_Cities", "1,2", "CustomerTree_ParentID", "0", "Customer_back_page", "Customer_Main.aspx");
            // Saving a customer also writes its CustomerTree row with ParentID 0, so the new key
            // is found through that row.
            object customer = Scalar("SELECT CustomerID FROM dbo.CustomerTree WHERE ParentID = 0");
            // The redirect carries both tables' keys, and they share one value.
            Assert.Contains("location.href=\"Customer_Main.aspx?Customer_CustomerID=" + customer + "&CustomerTree_CustomerID=" + customer + "&", added);
            Post("Customer_Edit_Save.ashx", "Customer_CustomerID_old", customer.ToString(), "CustomerTree_CustomerID_old", customer.ToString(), "CustomerTree_CustomerID", customer.ToString(),
                "CustomerTree_ParentID", "0", "Customer_Name", "乙公司", "Customer_Cities", "3,4", "Customer_back_page", "Customer_Main.aspx");
            // The checkbox values are stored as the comma list "3,4".
            Assert.Equal("乙公司,3,4", Scalar("SELECT Name + ',' + Cities FROM dbo.Customer WHERE CustomerID = " + customer));
            // 自行打开 OLE DB 的页面经站点编译（Web.config 的 compilation）并运行：列表页列出所存的行（修改后省、市为空）及其多选框所选城市之名，联动处理程序列出一个省的城市
            System.Net.CookieContainer admin = new System.Net.CookieContainer();
            // The generated pages are fetched with the admin's login cookies from this container.
            OrgSiteTests.Post(admin, _Site.Url + "Login.ashx", "UserName", "admin", "Password", "admin");
            Func<string, string> get = name => OrgSiteTests.Post(admin, _Site.Url + "DatasheetManage/Project/H1/" + name);
            // After the customer's name link, the province and city cells are empty, and the next
            // cell names the cities with ids 3 and 4.
            Assert.Matches(">乙公司</a></td>\\s*<td></td>\\s*<td></td>\\s*<td>南京,苏州</td>", get("Customer_List.aspx"));
            // 查询页构造的条件（其中的字符串作为参数）与列头的排序
            Assert.Contains(">乙公司</a>", get("Customer_List.aspx?Customer_where=" + Uri.EscapeDataString("(Customer.Name like '%乙%') and (',' + Customer.Cities + ',' like '%,3,%')") + "&Customer_orderby=Name%20desc"));
            // The doubled quote makes the condition a literal name that no row has. The page still
            // renders its column captions but no customer link.
            string none = get("Customer_List.aspx?Customer_where=" + Uri.EscapeDataString("Customer.Name = '乙''公司'"));
            Assert.Contains("业务城市", none);
            Assert.DoesNotContain(">乙公司</a>", none);
            // The linkage handler for province 2 returns one option per city of that province, and
            // the select element is closed.
            Assert.Contains("<option value=\"3\">南京</option><option value=\"4\">苏州</option></select>", get("Customer_Province_City_Linkage.ashx?linkvalue=2&originalvalue="));
            // 其余作为代码读取：所读的变量都已声明，script 都已闭合
            Func<string, string> page = name => File.ReadAllText(Path.Combine(folder, name));
            Assert.Contains("Value == \"CustomerGrade\")", page("Orders_List.aspx"));
            Assert.Contains("string Customer_Cities_str = \"\";", page("Customer_Province_Cities_Linkage.ashx"));
            Assert.Contains("\"select CityID, CityName from City where ProvinceID in (", page("Customer_Province_Cities_Linkage.ashx"));
            Assert.Contains("Customer_City_str += \"</script>\\r\\n\";", page("Customer_Province_City_Linkage.ashx"));
            Assert.Contains("string CustomerTree_ParentID=Request[\"CustomerTree_ParentID\"];", page("Customer_Main.aspx"));
            Assert.Contains("DataRow drCurr = rs_CustomerTree.Rows[0];", page("Customer_Edit.aspx"));
            Assert.Contains("CreateCDataSection(Dept_DeptID_str)", page("Dept_Tree_Expand.ashx"));
        }
        finally
        {
            // Cleanup runs even when an assertion fails, removing the saved project and the
            // generated folder.
            File.Delete(folder + ".xml");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
