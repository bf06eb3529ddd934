using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using JALSALIA.Members;
using Xunit;

public class MembersTests
{
    public MembersTests()
    {
        TestDatabase.Start();
    }

    static T Add<T>(MemberCommon parent, T child, string name) where T : MemberCommon
    {
        child.Name = name;
        if (child is Dept) ((Dept)parent).InsertDept(child as Dept);
        else if (child is Station) ((Dept)parent).InsertStation(child as Station);
        else ((Station)parent).InsertPersonnel(child as Personnel);
        return child;
    }

    static Personnel Person(string userName)
    {
        return new Personnel() { UserName = userName, Password = "1" };
    }

    [Fact]
    public void B1_Organisation_add_edit_move_reorder_freeze_delete()
    {
        string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Dept root = Instance.GetRootDept();
        Dept office = Add(root, new Dept(), "办公室");
        Station clerk = Add(office, new Station(), "文员");
        Personnel first = Add(clerk, Person(user), "张三");
        Personnel second = Person(user);
        Assert.Throws<RepeatedUserNameException>(() => Add(clerk, second, "张三"));
        second.UserName = user + "1";
        clerk.InsertPersonnel(second);
        Assert.Equal(user + "1", ((Personnel)Instance.GetMember(second.ID)).UserName);
        Assert.Equal(new[] { first, second }, clerk.GetPersonnels());

        second.UserName = user;
        Assert.Throws<RepeatedUserNameException>(() => second.Update());
        first.Name = "张山";
        first.Frozen = true;
        first.Update();
        Personnel stored = (Personnel)Instance.GetMember(first.ID);
        Assert.Equal("张山", stored.Name);
        Assert.True(stored.Frozen);
        Assert.Equal(user, stored.UserName);

        clerk.SetOrder(second, 0);
        Assert.Equal(new[] { second, first }, clerk.GetPersonnels());

        Dept branch = Add(root, new Dept(), "分部");
        office.MoveTo(branch);
        Assert.Equal(new[] { branch }, office.GetParentDepts());
        Assert.DoesNotContain(office, root.GetChildDepts());
        Assert.Equal(new[] { office, branch, root }, first.GetAllParentDepts());
        Assert.Contains(first, root.GetAllChildPersonnels());

        branch.Delete();
        Assert.Null(Instance.GetMember(office.ID));
        Assert.Null(Instance.GetMember(clerk.ID));
        Assert.Empty(first.GetStations());
        first.Delete();
        Assert.Null(Instance.GetMember(first.ID));
    }

    [Fact]
    public void B1_Governor_stations_take_order_one_and_assigned_governor_order_zero()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "财务部");
        Station a = Add(dept, new Station(), "会计");
        Station b = Add(dept, new Station(), "经理");
        Station c = Add(dept, new Station(), "副总");
        Assert.Equal(new[] { 2, 3, 4 }, new[] { a.GetOrder(), b.GetOrder(), c.GetOrder() });
        dept.SetGovernor(a);
        dept.SetGovernor(b);
        dept.SetAssignGovernor(c);
        Assert.Equal(new[] { c, b, a }, dept.GetStations());
        Assert.Equal(new[] { 0, 1 }, new[] { c.GetOrder(), b.GetOrder() });
        Assert.True(a.GetOrder() > 1);
        dept.Delete();
    }

    [Fact]
    public void B1_Role_holds_members_and_their_personnel()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "工会");
        Personnel p = Add(Add(dept, new Station(), "干事"), Person("r" + Guid.NewGuid().ToString("N").Substring(0, 8)), "李四");
        Role role = new Role() { Name = "审核" };
        Instance.InsertRole(role);
        role.InsertMember(dept);
        Assert.Contains(role, Instance.GetRoles());
        Assert.Equal(new MemberCommon[] { dept }, role.GetChildMembers());
        Assert.Equal(new[] { p }, role.GetAllChildPersonnels());
        XElement x = role.ToXElement();
        Assert.Equal(p.ID.ToString(), x.Element("Dept").Element("Station").Element("Personnel").Attribute("ID").Value);
        role.DeleteMember(dept);
        Assert.Empty(role.GetChildMembers());
        role.Delete();
        Assert.Null(Instance.GetMember(role.ID));
        dept.Delete();
        p.Delete();
    }

    [Fact]
    public void B4_Member_application_tree_as_XML_and_deleted_with_its_children()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "技术部");
        Guid top = Guid.NewGuid(), child = Guid.NewGuid(), program = Guid.NewGuid();
        using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            cn.Open();
            SqlCommand cmd = new SqlCommand("INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES (@top, NULL, @dept, @empty, 0); " +
                "INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES (@child, @top, NULL, @program, 1)", cn);
            cmd.Parameters.AddWithValue("@top", top);
            cmd.Parameters.AddWithValue("@dept", dept.ID);
            cmd.Parameters.AddWithValue("@empty", Guid.Empty);
            cmd.Parameters.AddWithValue("@child", child);
            cmd.Parameters.AddWithValue("@program", program);
            cmd.ExecuteNonQuery();
        }
        XElement x = dept.GetApplication().ToXElement();
        Assert.Equal(top.ToString(), x.Attribute("ID").Value);
        Assert.Equal(program.ToString(), x.Element("Application").Attribute("ProgramID").Value);
        dept.Delete();
        Assert.Null(JALSALIA.MemberApplication.Instance.GetApplication(top));
        Assert.Null(JALSALIA.MemberApplication.Instance.GetApplication(child));
    }
}
