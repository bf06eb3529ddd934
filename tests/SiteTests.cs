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
        // the page that generates the sample datasheet project: served once Global.asax and its class (Global, in
        // the site's assembly in web/bin) have started the application (the job registry read from the
        // database); without them, or when Application_Start fails: 500
        string log = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(_Site.Url + "DatasheetManage/Create_Project.aspx");
        Assert.Contains("Customer_List.aspx", log);
    }
}
