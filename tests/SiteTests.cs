/*
 * Fetches a generated page from the shared site fixture and checks that it links to the customer
 * list, which only works once the site has started.
 */
using System.Net;
using Xunit;

public class SiteTests : IClassFixture<OrgSite>
{
    readonly OrgSite _Site;

    public SiteTests(OrgSite site)
    {
        _Site = site;
    }

    [Fact]
    public void S1_the_web_host_serves_the_site_through_its_start()
    {
        // 生成示例数据表项目的页面：Global.asax 及其类（Global，在
        // web/bin 中站点的程序集里）启动应用程序（从数据库读取作业注册表）
        // 之后即可访问；没有它们，或 Application_Start 失败时：500
        string log = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(_Site.Url + "DatasheetManage/Create_Project.aspx");
        Assert.Contains("Customer_List.aspx", log);
    }
}
