using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Applications.MemberSystem;
using Applications.ReportDesigner;
using Basic_Shortcut;
using JALSALIA.Extensions;
using Xunit;

public class SqlServerTests
{
    public SqlServerTests()
    {
        TestDatabase.Start();
    }

    [Fact]
    public void B5_Shortcuts_are_inserted_queried_updated_and_deleted()
    {
        Guid user = Guid.NewGuid();
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            for (int i = 3; i > 0; i--)
                db.Basic_Shortcut.InsertOnSubmit(new Basic_Shortcut.Basic_Shortcut { SID = Guid.NewGuid(), UserID = user, AppID = Guid.NewGuid(), Name = "快捷" + i, Icon = "i.gif", Order = i });
            db.SubmitChanges();
        }
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            IQueryable<Basic_Shortcut.Basic_Shortcut> mine = db.Basic_Shortcut.Where(s => s.UserID == user).OrderBy(s => s.Order);
            Assert.Equal(3, mine.Count());
            Assert.True(mine.Any(s => s.Name == "快捷2"));
            Assert.False(db.Basic_Shortcut.Any(s => s.UserID == user && s.Order > 3));
            Assert.Equal(new[] { 2, 3 }, mine.Skip(1).Take(2).Select(s => s.Order).ToArray());
            Basic_Shortcut.Basic_Shortcut first = mine.First();
            Assert.Equal("快捷1", first.Name);
            first.Name = "首页";
            db.Basic_Shortcut.DeleteOnSubmit(mine.OrderByDescending(s => s.Order).First());
            db.SubmitChanges();
        }
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            Assert.Equal(new[] { "首页", "快捷2" }, db.Basic_Shortcut.Where(s => s.UserID == user).OrderBy(s => s.Order).Select(s => s.Name).ToArray());
        }
    }

    [Fact]
    public void B5_Failed_submit_throws_SqlException_and_keeps_nothing()
    {
        Guid user = Guid.NewGuid(), sid = Guid.NewGuid();
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            db.Basic_Shortcut.InsertOnSubmit(new Basic_Shortcut.Basic_Shortcut { SID = sid, UserID = user, AppID = Guid.NewGuid(), Name = "a", Icon = "", Order = 1 });
            db.SubmitChanges();
        }
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            db.Basic_Shortcut.InsertOnSubmit(new Basic_Shortcut.Basic_Shortcut { SID = Guid.NewGuid(), UserID = user, AppID = Guid.NewGuid(), Name = "b", Icon = "", Order = 2 });
            db.Basic_Shortcut.InsertOnSubmit(new Basic_Shortcut.Basic_Shortcut { SID = sid, UserID = user, AppID = Guid.NewGuid(), Name = "c", Icon = "", Order = 3 });
            Assert.Throws<SqlException>(() => db.SubmitChanges());
        }
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            Assert.Equal(new[] { "a" }, db.Basic_Shortcut.Where(s => s.UserID == user).Select(s => s.Name).ToArray());
        }
    }

    [Fact]
    public void B10_Recent_contacts_join_their_group()
    {
        Guid member = Guid.NewGuid(), group = Guid.NewGuid();
        DateTime when = new DateTime(2026, 3, 4, 5, 6, 7, 890);
        using (RecentContactDataClassesDataContext db = new RecentContactDataClassesDataContext())
        {
            db.App_RecentContact_Group.InsertOnSubmit(new App_RecentContact_Group { ID = group, Name = "同事", MemberID = member });
            db.App_RecentContact.InsertOnSubmit(new App_RecentContact { GroupID = group, MemberID = member, ContactID = Guid.NewGuid(), ContactName = "张三", CityCode = "0571", ContactDate = when });
            db.App_RecentContact.InsertOnSubmit(new App_RecentContact { GroupID = group, MemberID = member, ContactID = Guid.NewGuid(), ContactName = "李四", CityCode = "010", ContactDate = when.AddDays(1) });
            db.SubmitChanges();
        }
        using (RecentContactDataClassesDataContext db = new RecentContactDataClassesDataContext())
        {
            var rows = (from c in db.App_RecentContact
                        join g in db.App_RecentContact_Group on c.GroupID equals g.ID
                        where g.MemberID == member && c.ContactDate > when
                        select new { g.Name, c.ContactName, c.ContactDate }).ToList();
            Assert.Equal("同事", Assert.Single(rows).Name);
            Assert.Equal("李四", rows[0].ContactName);
            Assert.Equal(when.AddDays(1), rows[0].ContactDate);
        }
    }

    [Fact]
    public void G7_Report_data_set_insert_returns_its_identity()
    {
        using (App_ReportDataClassesDataContext db = new App_ReportDataClassesDataContext())
        {
            App_Report_DataSet first = new App_Report_DataSet { p_id = 1, name = "ds1", sql_str = "select 1" };
            App_Report_DataSet second = new App_Report_DataSet { p_id = 1, name = "ds2" };
            db.App_Report_DataSet.InsertOnSubmit(first);
            db.SubmitChanges();
            db.App_Report_DataSet.InsertOnSubmit(second);
            db.SubmitChanges();
            Assert.True(first.id > 0);
            Assert.Equal(first.id + 1, second.id);
            Assert.Equal("ds2", db.App_Report_DataSet.Single(d => d.id == second.id).name);
        }
    }

    [Fact]
    public void B12_DBCommon_runs_raw_sql_and_returns_rows()
    {
        Guid id = Guid.NewGuid(), other = Guid.NewGuid();
        string insert = "INSERT INTO [dbo].[Basic_ShortcutTemplate] ([TID],[TName],[SAppID],[SName],[SICON],[SOrder]) VALUES ('{0}', N'模板', NEWID(), 'a' + '{1}', '', {1})\n";
        DBCommon.Instance.exeSQL(string.Format(insert, id, 1) + string.Format(insert, other, 2));
        DataView view = DBCommon.Instance.GetResultViewBySql("SELECT TOP 1 TName, SName, SOrder FROM dbo.Basic_ShortcutTemplate WHERE TID IN ('{" + id.ToString().ToUpper() + "}', '" + other + "') ORDER BY SOrder");
        Assert.Equal(1, view.Count);
        Assert.Equal("模板", view[0]["TName"]);
        Assert.Equal("a1", view[0]["SName"]);
        Assert.Equal(1, view[0]["SOrder"]);
        SqlException error = Assert.Throws<SqlException>(() => DBCommon.Instance.exeSQL("UPDATE [dbo].[No_Such_Table] SET a = 1"));
        Assert.Contains("No_Such_Table", error.Message);
    }
}
