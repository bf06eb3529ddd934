using System;
using System.Linq;
using Applications.Examine;
using JALSALIA.Applications.Evaluation;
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

    private static Guid Item(EvaluationDataClassesDataContext db, string name, Guid parent, int index)
    {
        Guid id = Guid.NewGuid();
        db.E_ModelItem.InsertOnSubmit(new E_ModelItem() { ItemID = id, ItemName = name, Code = "it's", Create_MemID = Guid.Empty, Create_DateTime = DateTime.Now, value_compute_model_id = Guid.Empty, Status = 1 });
        db.E_ModelItem_BOM.InsertOnSubmit(new E_ModelItem_BOM() { ParentID = parent, ChildID = id, Index = index });
        return id;
    }

    // model R with the children A (with the leaf A1) and B; a task template on A
    [Fact]
    public void E8_A_model_tree_is_copied_and_found_from_a_leaf()
    {
        Guid r, a, a1, b;
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            r = Item(db, "年度考核", Guid.Empty, 0);
            a = Item(db, "工作业绩", r, 1);
            a1 = Item(db, "完成率", a, 1);
            b = Item(db, "工作态度", r, 2);
            db.E_TaskTemplate.InsertOnSubmit(new E_TaskTemplate() { ID = Guid.NewGuid(), Name = "月度采集", Type = 1, Model_ID = a, Status = 1, is_Expand = true });
            db.SubmitChanges();
        }
        Assert.Equal(r, EModelHelper.GetRootId(a1));

        var copies = EModelHelper.CopyExamineNode(r);
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            Assert.Equal(new[] { r, a, a1, b }.OrderBy(g => g), copies.Keys.OrderBy(g => g));
            Assert.Equal(copies[r], EModelHelper.GetRootId(copies[a1]));
            Assert.Equal(2, db.E_ModelItem_BOM.Single(p => p.ChildID == copies[b] && p.ParentID == copies[r]).Index);
            Assert.Equal("it's", db.E_ModelItem.Single(p => p.ItemID == copies[a1]).Code);
            Assert.Equal(new[] { -1, -1, -1, -1 }, db.E_ModelItem.Where(p => copies.Keys.Contains(p.ItemID)).Select(p => p.Status).ToArray());
            Assert.Equal(new[] { 0, 0, 0, 0 }, db.E_ModelItem.Where(p => copies.Values.Contains(p.ItemID)).Select(p => p.Status).ToArray());
            Assert.Equal(new[] { "-1 " + a, "0 " + copies[a] }, db.E_TaskTemplate.Where(p => p.Name == "月度采集").ToList().OrderBy(p => p.Status).Select(p => p.Status + " " + p.Model_ID).ToArray());
        }
        Assert.Empty(EModelHelper.CopyExamineNode(Guid.NewGuid()));
    }
}
