/*
 * Exercises the organisation model against a fresh test database: departments, stations and
 * personnel are built with the Add helper, then inserted, edited, reordered, moved, made
 * governors, grouped in roles and deleted, with each result read back through Instance or the
 * member objects. Later tests check the application tree bound to a department and the approver
 * rules in Applications.Examine. Each test makes its own members under the root department, with
 * random user names so repeated runs don't collide. Personnel are deleted on their own because
 * deleting a department leaves them in place.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using JALSALIA.Members;
using Xunit;

public class MembersTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the database start runs before every test.
    /// </summary>
    public MembersTests()
    {
        TestDatabase.Start();
    }

    /// <summary>
    /// Picks the insert by the child's runtime type. A Dept or Station child needs a Dept parent,
    /// and any other child needs a Station parent, or the cast throws. The child is returned so
    /// calls can nest, as in Add(Add(dept, new Station(), ...), person, ...).
    /// </summary>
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
        // Eight hex characters of a new Guid keep the user name unique across runs.
        string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Dept root = Instance.GetRootDept();
        Dept office = Add(root, new Dept(), "办公室");
        Station clerk = Add(office, new Station(), "文员");
        Personnel first = Add(clerk, Person(user), "张三");
        Personnel second = Person(user);
        // The duplicate is refused at insert, after Add has already set its name, so renaming and
        // inserting it directly below is enough.
        Assert.Throws<RepeatedUserNameException>(() => Add(clerk, second, "张三"));
        second.UserName = user + "1";
        clerk.InsertPersonnel(second);
        Assert.Equal(user + "1", ((Personnel)Instance.GetMember(second.ID)).UserName);
        Assert.Equal(new[] { first, second }, clerk.GetPersonnels());

        second.UserName = user;
        // Update checks the user name against other personnel too, not only insert.
        Assert.Throws<RepeatedUserNameException>(() => second.Update());
        first.Name = "张山";
        first.Frozen = true;
        first.Update();
        Personnel stored = (Personnel)Instance.GetMember(first.ID);
        Assert.Equal("张山", stored.Name);
        Assert.True(stored.Frozen);
        Assert.Equal(user, stored.UserName);
        // SimpleMemberInfo reads the stored record, so it sees the new name as well.
        Assert.Equal("张山", new JALSALIA.Common.SimpleMemberInfo(first.ID).Name);

        clerk.SetOrder(second, 0);
        Assert.Equal(new[] { second, first }, clerk.GetPersonnels());

        Dept branch = Add(root, new Dept(), "分部");
        office.MoveTo(branch);
        Assert.Equal(new[] { branch }, office.GetParentDepts());
        Assert.DoesNotContain(office, root.GetChildDepts());
        // Parents are listed nearest first: the person's station lies in office, which now sits in
        // branch under root.
        Assert.Equal(new[] { office, branch, root }, first.GetAllParentDepts());
        Assert.Contains(first, root.GetAllChildPersonnels());

        // Deleting branch takes office and clerk with it, but the person survives with no station
        // and is deleted separately.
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
        // Inserted stations get orders counting from 2, leaving 0 and 1 for the governor slots.
        Assert.Equal(new[] { 2, 3, 4 }, new[] { a.GetOrder(), b.GetOrder(), c.GetOrder() });
        dept.SetGovernor(a);
        dept.SetGovernor(b);
        dept.SetAssignGovernor(c);
        // The later SetGovernor takes order 1 and pushes the earlier governor a back above 1, and
        // the assigned governor takes 0, giving c, b, a.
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
        // ToXElement nests the held department with its stations and personnel, so the person's ID
        // is three levels down.
        Assert.Equal(p.ID.ToString(), x.Element("Dept").Element("Station").Element("Personnel").Attribute("ID").Value);
        role.DeleteMember(dept);
        Assert.Empty(role.GetChildMembers());
        role.Delete();
        // Roles are found through GetMember like other members, so null here means the role is
        // gone.
        Assert.Null(Instance.GetMember(role.ID));
        dept.Delete();
        p.Delete();
    }

    [Fact]
    public void B4_Member_application_tree_as_XML_and_deleted_with_its_children()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "技术部");
        Guid top = Guid.NewGuid(), child = Guid.NewGuid(), program = Guid.NewGuid();
        // The rows are written straight into the table. One is a top row bound to the department
        // with an empty program ID. The other is a child row under it with no member and a real
        // program ID.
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
        // Deleting the department removes both the top row and its child.
        Assert.Null(JALSALIA.MemberApplication.Instance.GetApplication(top));
        Assert.Null(JALSALIA.MemberApplication.Instance.GetApplication(child));
    }

    [Fact]
    public void E6_Who_evaluates_by_member_rule()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "质检部");
        Dept other = Add(Instance.GetRootDept(), new Dept(), "销售部");
        Station head = Add(dept, new Station(), "部长");
        Station staff = Add(dept, new Station(), "质检员");
        dept.SetGovernor(head);
        string u = "e" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Personnel p1 = Add(head, Person(u + "1"), "王一"), p2 = Add(staff, Person(u + "2"), "王二");
        Personnel q = Add(Add(other, new Station(), "销售员"), Person(u + "3"), "赵三");
        // GetUsers takes a member ID. Rule 0 on a station gives its personnel, and rule 3 on a
        // person gives everyone in that person's department.
        Assert.Equal(new[] { p1.ID }, Applications.Examine.MemberFactory.GetMember(0).GetUsers(head.ID));
        Assert.Equal(new[] { p1.ID, p2.ID }, Applications.Examine.MemberFactory.GetMember(3).GetUsers(p2.ID));
        // Rule 2 on a department includes people outside it and leaves out those inside.
        List<Guid> exceptDept = Applications.Examine.MemberFactory.GetMember(2).GetUsers(dept.ID);
        Assert.Contains(q.ID, exceptDept);
        Assert.DoesNotContain(p1.ID, exceptDept);
        // Rule 4 on p2 also returns personnel from elsewhere in the database, so the intersection
        // limits the check to this test's three people; only q, outside p2's department, remains.
        Assert.Equal(new[] { q.ID }, Applications.Examine.MemberFactory.GetMember(4).GetUsers(p2.ID).Intersect(new[] { p1.ID, p2.ID, q.ID }));
        foreach (MemberCommon m in new MemberCommon[] { dept, other, p1, p2, q }) m.Delete();
    }

    [Fact]
    public void C11_Approvers_are_the_governor_and_assigned_governor_stations()
    {
        Dept dept = Add(Instance.GetRootDept(), new Dept(), "人事部");
        Station head = Add(dept, new Station(), "部长"), leader = Add(dept, new Station(), "分管副总"), staff = Add(dept, new Station(), "专员");
        dept.SetGovernor(head);
        dept.SetAssignGovernor(leader);
        string u = "c" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Personnel h = Add(head, Person(u + "1"), "周一"), l = Add(leader, Person(u + "2"), "周二"), s = Add(staff, Person(u + "3"), "周三");
        // Member5 gives the governor station's personnel for either a person or a station in the
        // department.
        Assert.Equal(new[] { h.ID }, new Applications.Examine.Member5().GetUsers(s.ID));
        Assert.Equal(new[] { h.ID }, new Applications.Examine.Member5().GetUsers(staff.ID));
        Assert.Equal(new[] { l.ID }, new Applications.Examine.Member7().GetUsers(dept.ID));
        Dept bare = Add(Instance.GetRootDept(), new Dept(), "后勤部");
        Personnel c = Add(Add(bare, new Station(), "文员"), Person(u + "4"), "周四");
        // A department with neither governor set yields empty lists from both rules.
        Assert.Empty(new Applications.Examine.Member5().GetUsers(c.ID));
        Assert.Empty(new Applications.Examine.Member7().GetUsers(c.ID));
        foreach (MemberCommon m in new MemberCommon[] { dept, h, l, s, bare, c }) m.Delete();
    }
}
