using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class SiteTests
{
    [Fact]
    public void S1_the_web_host_serves_the_site_through_its_start()
    {
        string top = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(top, "start.sh")))
            top = Path.GetDirectoryName(top);
        Start("dotnet", "build -nologo -v q stubs/WebHost/WebHost.csproj", top).WaitForExit();
        // the database of web/Web.config, which Application_Start reads
        SqlServer.Server database = new SqlServer.Server();
        database.Start(14330, Path.Combine(top, "db/schema.sql"), null);
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();

        Process host = Start("mono", "stubs/WebHost/bin/Debug/net48/WebHost.exe --port " + port + " --root web", top);
        try
        {
            Assert.Equal("http://127.0.0.1:" + port + "/", host.StandardOutput.ReadLine());
            // the page that generates the sample datasheet project: served once Global.asax and its class (Global, in
            // the site's assembly in web/bin) have started the application (the job registry read from the
            // database); without them, or when Application_Start fails: 500
            string log = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString("http://127.0.0.1:" + port + "/DatasheetManage/Create_Project.aspx");
            Assert.Contains("Customer_List.aspx", log);
        }
        finally
        {
            host.Kill();
            database.Stop();
        }
    }

    static Process Start(string file, string arguments, string directory)
    {
        ProcessStartInfo start = new ProcessStartInfo(file, arguments);
        start.WorkingDirectory = directory;
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        return Process.Start(start);
    }
}
