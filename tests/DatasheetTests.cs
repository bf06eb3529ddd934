using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using DatasheetManage;
using Xunit;

public class DatasheetTests : IDisposable
{
    // System.Web takes the configuration over when a request is first made: the other tests read the test's own again
    static readonly FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly object testConfig;

    static DatasheetTests()
    {
        testConfig = configSystem.GetValue(null);
    }

    public void Dispose()
    {
        HttpContext.Current = null;
        configSystem.SetValue(null, testConfig);
    }

    // the generators keep their state in the session of the current request
    static void Session()
    {
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
    }

    static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ds_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // the site's sample project, changed by the test
    static XmlDocument Sample()
    {
        string root = Path.GetDirectoryName(new Uri(typeof(DatasheetTests).Assembly.CodeBase).LocalPath);
        while (!Directory.Exists(Path.Combine(root, "web"))) root = Path.GetDirectoryName(root);
        XmlDocument xml = new XmlDocument();
        xml.Load(Path.Combine(root, "web", "DatasheetManage", "Project", "Sample.xml"));
        return xml;
    }

    // generates the project; returns the written files, after checking that every page a file links to was written under that name
    static string[] Generate(XmlDocument project, out string log)
    {
        Session();
        string folder = Folder(), file = Path.Combine(folder, "project.xml");
        project.Save(file);
        log = Create_Project.Create(file, Path.Combine(folder, "out"));
        string[] files = Directory.GetFiles(Path.Combine(folder, "out")).Select(Path.GetFileName).ToArray();
        var links = files.SelectMany(f => Regex.Matches(File.ReadAllText(Path.Combine(folder, "out", f)), @"\w+\.as[hp]x?\b").Cast<Match>().Select(m => m.Value));
        Assert.Empty(links.Distinct().Except(files));
        Assert.Null(ScriptBuilder.ProjectNode);
        return files;
    }

    [Fact]
    public void H1_the_sample_project_generates_its_pages_under_the_names_their_links_use()
    {
        string log;
        string[] files = Generate(Sample(), out log);
        Assert.Subset(files.ToHashSet(), new[] { "Default.aspx", "Customer_List.aspx", "Customer_View.aspx", "Customer_AddNew.aspx", "Customer_AddNew_Save.ashx",
            "Customer_Edit.aspx", "Customer_Edit_Save.ashx", "Customer_Delete.ashx", "Customer_OrderBy.aspx", "Customer_Query.aspx", "Customer_Condition.aspx",
            "Customer_Collect.aspx", "Customer_Province_City_Linkage.ashx", "Dept_List.aspx", "Dept_Body.aspx", "Dept_Tree.aspx", "Dept_Tree_Expand.ashx",
            "Dept_Main.aspx", "Dept_AddNew.aspx", "Orders_OrderItem_List.aspx", "OrderItem_List.aspx" }.ToHashSet());
        Assert.Contains("Dept_Tree_Expand.ashx", log);
    }

    [Fact]
    public void H1_table_settings_choose_the_pages()
    {
        XmlDocument project = Sample();
        XmlElement customer = (XmlElement)project.SelectSingleNode("//Table[@TblName='Customer']");
        customer.SetAttribute("TblAdd", "0");
        customer.SetAttribute("TblDelete", "0");
        // a tree table under a master is listed with expandable rows, and the master's detail page expands it
        XmlElement dept = (XmlElement)project.SelectSingleNode("//Table[@TblName='Dept']");
        dept.SetAttribute("TblMasterTbl", "Orders");
        dept.SetAttribute("TblMasterFld", "OrderID");
        dept.SetAttribute("TblDetailFld", "ParentID");
        string log;
        string[] files = Generate(project, out log);
        Assert.DoesNotContain("Customer_AddNew.aspx", files);
        Assert.DoesNotContain("Customer_Delete.ashx", files);
        Assert.Contains("Customer_Edit.aspx", files);
        Assert.Contains("Dept_Expand.ashx", files);
        Assert.Contains("Orders_Dept_List.aspx", files);
        Assert.DoesNotContain("Dept_Tree.aspx", files);
    }

    [Fact]
    public void H1_a_tree_over_another_table_gets_the_tree_frame_and_the_node_table_its_pages_in_the_frame()
    {
        XmlDocument project = Sample();
        XmlElement dept = (XmlElement)project.SelectSingleNode("//Table[@TblName='Dept']");
        XmlElement tree = (XmlElement)dept.CloneNode(true);
        foreach (string attribute in new[] { "TblTreeParentFld", "TblTreeChildFld", "TblTreeNexusTbl" }) dept.SetAttribute(attribute, "");
        tree.SetAttribute("TblName", "DeptTree");
        tree.SetAttribute("TblKey", "DeptID");
        tree.RemoveChild(tree.SelectSingleNode("Field[@FldName='DeptName']"));
        ((XmlElement)tree.SelectSingleNode("Field[@FldName='ParentID']")).SetAttribute("FldList", "1");
        dept.ParentNode.AppendChild(tree);
        string log;
        string[] files = Generate(project, out log);
        Assert.Subset(files.ToHashSet(), new[] { "DeptTree_List.aspx", "DeptTree_Body.aspx", "DeptTree_Tree.aspx", "DeptTree_Tree_Expand.ashx",
            "Dept_Main.aspx", "Dept_AddNew.aspx", "Dept_AddNew_Save.ashx", "Dept_Edit.aspx", "Dept_Edit_Save.ashx", "Dept_Delete.ashx", "Dept_List.aspx" }.ToHashSet());
    }

    [Fact]
    public void H2_cascade_load_script_of_a_checkbox_and_the_paging_head_of_a_list()
    {
        XmlNode table = Sample().SelectSingleNode("//Table[@TblName='Customer']");
        XmlElement province = (XmlElement)table.SelectSingleNode("Field[@FldName='Province']");
        province.SetAttribute("FldHtmlTag", "checkbox");
        ((XmlElement)province.SelectSingleNode("Control")).SetAttribute("type", "checkbox");
        string script = ScriptSegment.GetLoadClientScript(table, province, table.SelectSingleNode("Field[@FldName='City']"), 1);
        Assert.Contains("\tfor (var i = 0;i < controls.length;i++)\r\n\t{\r\n", script);
        Assert.EndsWith("\t}\r\n\tCustomer_Province_onchange(values);\r\n", script);
        // a page size that is not a number pages by 10
        string head = NavigatorTool.CreateNavigatorHead("Customer", "rs_Customer", "Customer", "many", 0);
        Assert.Contains("string back_page = \"Customer_List.aspx\";", head);
        Assert.Contains("Record = string.IsNullOrEmpty(Request[\"Customer_pagesize\"]) ? 10 :", head);
    }

    [Fact]
    public void H2_a_lookup_checkbox_writes_balanced_code_and_keys_join_every_key_field()
    {
        Session();
        XmlNode table = Sample().SelectSingleNode("//Table[@TblName='Customer']");
        XmlNode city = table.SelectSingleNode("Field[@FldName='City']");
        string code = ScriptSegment.GetCheckBox(null, table, table.SelectNodes("Field"), city, city.SelectSingleNode("Control"), 0, "addnew");
        Assert.Contains("select CityID,CityName from City order by CityID asc", code);
        Assert.Equal(code.Count(c => c == '{'), code.Count(c => c == '}'));
        ((XmlElement)table).SetAttribute("TblKey", "CustomerID,Name");
        Assert.Equal("CustomerID asc, Name asc", ScriptSegment.CreateDefaultOrderby(table));
        Assert.Equal("(CustomerID = '\" + Customer_CustomerID + \"') and (Name = '\" + Customer_Name + \"')\"", ScriptSegment.CreateKeyWhereString(table));
    }

    [Fact]
    public void H3_CreateFile_writes_utf8_with_bom_where_the_path_names_it_and_foreign_keys_follow_their_master()
    {
        string folder = Folder();
        BaseFuncLib.CreateFile(folder + "\\a.aspx", "页");
        Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, 0xE9, 0xA1, 0xB5 }, File.ReadAllBytes(Path.Combine(folder, "a.aspx")));
        XmlDocument xml = new XmlDocument();
        xml.LoadXml("<Table TblMasterTbl='Orders,Customer,orders' TblMasterFld='OrderID,CustomerID,OrderNo' TblDetailFld='OID,CID,ONo'/>");
        Assert.Equal("OrderID,OrderNo", BaseFuncLib.Get_Master_ForeignKeys("ORDERS", xml.DocumentElement));
        Assert.Equal("OID,ONo", BaseFuncLib.Get_Detail_ForeignKeys("Orders", xml.DocumentElement));
        Assert.Equal("", BaseFuncLib.Get_Detail_ForeignKeys("Dept", xml.DocumentElement));
        Assert.Equal("", BaseFuncLib.GetAttributeValue(xml.DocumentElement, "TblName"));
        Assert.Equal("", BaseFuncLib.GetAttributeValue(null, "TblName"));
    }

    [Fact]
    public void H3_CopyDirectory_copies_a_folder_with_its_subfolders_into_another()
    {
        string from = Folder(), to = Folder();
        Directory.CreateDirectory(Path.Combine(from, "sub", "empty"));
        File.WriteAllText(Path.Combine(from, "sub", "a.txt"), "a");
        BaseFuncLib.CopyDirectory(new DirectoryInfo(from), new DirectoryInfo(to));
        string copy = Path.Combine(to, Path.GetFileName(from));
        Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "sub", "a.txt")));
        Assert.True(Directory.Exists(Path.Combine(copy, "sub", "empty")));
    }

    [Fact]
    public void H3_GetTempNumber_counts_in_the_session_and_starts_again_after_10000()
    {
        Session();
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
        Assert.Equal("2", BaseFuncLib.GetTempNumber());
        HttpContext.Current.Session["DataSheetNumber"] = 10001;
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
        Session();
        Assert.Equal("1", BaseFuncLib.GetTempNumber());
    }
}
