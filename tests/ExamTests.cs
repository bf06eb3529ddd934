using System;
using System.Configuration;
using System.Data.Linq;
using System.Linq;
using Applications.Evaluation;
using Applications.Examine;
using Xunit;

public class ExamTests
{
    public ExamTests()
    {
        TestDatabase.Start();
    }

    // the expressions of the value segments (helper.ComputeConvertValue): a null method leaves the value unchanged
    [Fact]
    public void E1_Segment_expressions_give_doubles_and_compile_without_usings()
    {
        ValueCompute compute = new ValueCompute();
        Assert.Equal(1.0, compute.Compute(compute.GetMethod("value > 60 ? 1 : 0"), 61));
        Assert.Equal(12.0, compute.Compute(compute.GetMethod("(int)value / 3"), 37.5));
        Assert.Equal(10.0, compute.Compute(compute.GetMethod("System.Math.Min(value, 10)"), 37.5));
        Assert.Null(compute.GetMethod("Math.Min(value, 10)"));
    }

    private class ScorePage : MyPage
    {
        public void Register(string name)
        {
            RegisterScript(name, "alert('" + name + "');");
        }
    }

    [Fact]
    public void E9_MyPage_registers_a_startup_script_once_per_name()
    {
        ScorePage page = new ScorePage();
        page.Register("saved");
        page.Register("saved");
        Assert.True(page.ClientScript.IsStartupScriptRegistered(typeof(ScorePage), "saved"));
        Assert.False(page.ClientScript.IsStartupScriptRegistered(typeof(ScorePage), "deleted"));
    }

    // the audit items of the department evaluation, as the overdue-warning job reads them
    [Fact]
    public void E10_Audit_items_are_read_through_their_mapping()
    {
        using (DataContext db = new DataContext(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            Guid id = Guid.NewGuid();
            db.GetTable<audt_item>().InsertOnSubmit(new audt_item() { id = id, deptId = Guid.NewGuid(), number = "SP-01", name = "建设项目审批", type = "审批", createTime = DateTime.Now, status = 1, dayCount = 20, aheadDayCount = 3 });
            db.SubmitChanges();
            audt_item item = db.GetTable<audt_item>().Single(p => p.id == id);
            Assert.Equal(new object[] { "建设项目审批", 20, 3 }, new object[] { item.name, item.dayCount, item.aheadDayCount });
            Assert.Empty(db.GetTable<flow_audt_item>().Where(p => p.yellowCompl == 0 && p.redDateTime < DateTime.Now && p.itemId == id).ToList());
        }
    }
}
