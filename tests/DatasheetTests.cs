using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using DatasheetManage;
using Xunit;

public class DatasheetTests
{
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
}
