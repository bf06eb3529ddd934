/*
 * Represents one stored recent contact (a contact a member has filed into a group) and wraps the
 * LINQ to SQL operations on its table. MoveTo and Delete each open their own data context, find
 * the stored row from this object's IDs, change it and report success as a bool. The static
 * CreateNewContact overloads all end in the array version, which reads contact names from the
 * member XML tree before inserting rows. The GetRecentContactList overloads read the rows back
 * with the newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Data;
using System.Xml.Linq;
using System.Reflection;
using System.Linq.Expressions;

namespace Applications.MemberSystem
{
    /// <summary>
    /// 最近联系人类，用于便捷地操作最近联系人
    /// </summary>
    public class RecentContact
    {
        #region RecentContact类构造函数和属性

        /// <summary>
        /// 构造类对象
        /// </summary>
        public RecentContact() { }

        /// <summary>
        /// Defaults to Guid.Empty. MoveTo and Delete use it with ContactID to find the stored row,
        /// so it must be set before either is called.
        /// </summary>
        private Guid _MemberID = Guid.Empty;
        /// <summary>
        /// 读取或设置最近联系人创建者的ID
        /// </summary>
        public Guid MemberID
        {
            get { return _MemberID; }
            set { _MemberID = value; }
        }

        private Guid _ContactID = Guid.Empty;
        /// <summary>
        /// 读取或设置最近联系人的ID
        /// </summary>
        public Guid ContactID
        {
            get { return _ContactID; }
            set { _ContactID = value; }
        }

        /// <summary>
        /// Only Delete uses this in its lookup. MoveTo reads the current group from the stored row
        /// instead.
        /// </summary>
        private Guid _GroupID = Guid.Empty;
        /// <summary>
        /// 读取或设置最近联系人所属的分组ID
        /// </summary>
        public Guid GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }

        private string _ContactName = string.Empty;
        /// <summary>
        /// 读取或设置最近联系人的名称
        /// </summary>
        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        private string _CityCode = string.Empty;
        /// <summary>
        /// 读取或设置最近联系人的城市代码
        /// </summary>
        public string CityCode
        {
            get { return _CityCode; }
            set { _CityCode = value; }
        }

        /// <summary>
        /// Defaults to the time the object is constructed. Objects built by GetRecentContactList
        /// take it from the row's ContactDate column instead.
        /// </summary>
        private DateTime _ContatctDate = DateTime.Now;
        /// <summary>
        /// 读取或设置最近联系人最后的联系时间
        /// </summary>
        public DateTime ContatctDate
        {
            get { return _ContatctDate; }
            set { _ContatctDate = value; }
        }

        #endregion

        #region RecentContact类方法

        /// <summary>
        /// 移动最近联系人到指定分组
        /// </summary>
        /// <param name="TargetID">目标分组的id</param>
        /// <returns>移动成功标志</returns>
        public bool MoveTo(Guid TargetID)
        {
            // Stays false when no row matches, when the row is already in the target group, or
            // when saving throws.
            bool result = false;
            using (RecentContactDataClassesDataContext DataContext = new RecentContactDataClassesDataContext())
            {
                // Matches on member and contact only, so the contact is found whatever group holds
                // it. If several rows match, the first one returned is moved.
                App_RecentContact CurrentRecordToMove = DataContext.App_RecentContact.FirstOrDefault(it => it.MemberID == this.MemberID && it.ContactID == this.ContactID);
                if (CurrentRecordToMove != null)
                {
                    //只有当目标文件夹与原始文件夹不一致的情况下，移动才有效
                    if (TargetID != CurrentRecordToMove.GroupID)
                    {
                        // Only the stored row changes. This object's GroupID keeps its old value,
                        // and Delete still matches against that value.
                        CurrentRecordToMove.GroupID = TargetID;
                        try
                        {
                            // Any exception from the save is caught here and shows up only as a
                            // false result.
                            DataContext.SubmitChanges();
                            result = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 将已有的最近联系人删除
        /// </summary>
        /// <returns>删除成功标志</returns>
        public bool Delete()
        {
            bool result = false;
            using (RecentContactDataClassesDataContext DataContext = new RecentContactDataClassesDataContext())
            {
                // All three keys must match, so an instance whose GroupID differs from the stored
                // row deletes nothing and returns false.
                App_RecentContact CurrentRecordToDelete = DataContext.App_RecentContact.FirstOrDefault(
                    it => it.MemberID == this.MemberID && it.ContactID == this.ContactID && it.GroupID == this.GroupID);
                if (CurrentRecordToDelete != null)
                {
                    DataContext.App_RecentContact.DeleteOnSubmit(CurrentRecordToDelete);
                    try
                    {
                        DataContext.SubmitChanges();
                        result = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 为指定的联系人在指定分组中创建最近联系人
        /// </summary>
        /// <param name="MemberID">最近联系人的创建者ID</param>
        /// <param name="ContactID">待创建的最近联系人ID的数组</param>
        /// <param name="GroupID">包含新的最近联系人的分组的ID</param>
        /// <returns>新创建的最近联系人</returns>
        public static RecentContact[] CreateNewContact(Guid MemberID, Guid[] ContactID, Guid GroupID)
        {
            List<RecentContact> FreshContacts = new List<RecentContact>();
            // Finds the requested IDs among the Personnel elements of the member XML tree and
            // pairs each ID attribute with its Name attribute. IDs missing from the tree drop out
            // here, so they get no row and no returned object.
            var Contacts = JALSALIA.Extensions.Member.Members.DescendantsAndSelf(JALSALIA.Members.MemberType.Personnel.ToString())
                .Where(it => ContactID.Contains(new Guid(it.Attribute("ID").Value)))
                .Select(it => new IdNamePair<Guid, string>(new Guid(it.Attribute("ID").Value), it.Attribute("Name").Value))
                .Distinct().ToArray();
            // Created outside a using block so the finally below disposes it after both the insert
            // loop and the save.
            RecentContactDataClassesDataContext DataContext = new RecentContactDataClassesDataContext();
            try
            {
                foreach (var ct in Contacts)
                {
                    // Reloads every contact ID already stored for this member, in any group, once
                    // per candidate. Inserts queued in this loop are not saved yet, so they do not
                    // appear in this list.
                    Guid[] ExistedIDs = DataContext.App_RecentContact.Where(it => it.MemberID == MemberID).Select(it => it.ContactID).ToArray();
                    //只有在不重复添加的情况下才可以继续进行
                    if (!ExistedIDs.Contains(ct.ID))
                    {
                        // New rows get an empty city code and a ContactDate of 1 January 1753, the
                        // lowest value SQL Server's datetime type accepts. This makes them sort
                        // after every real date in GetRecentContactList's newest-first order.
                        App_RecentContact NewRecentContact = new App_RecentContact()
                        {
                            MemberID = MemberID,
                            ContactID = ct.ID,
                            GroupID = GroupID,
                            ContactName = ct.Name,
                            CityCode = string.Empty,
                            ContactDate = DateTime.Parse("1/1/1753 12:00:00")
                        };
                        DataContext.App_RecentContact.InsertOnSubmit(NewRecentContact);
                        // The returned object copies the inserted row field by field, so callers
                        // get the same data without reading it back.
                        FreshContacts.Add(new RecentContact()
                        {
                            MemberID = MemberID,
                            GroupID = GroupID,
                            ContactID = ct.ID,
                            ContactName = ct.Name,
                            CityCode = string.Empty,
                            ContatctDate = DateTime.Parse("1/1/1753 12:00:00")
                        });
                    }
                }
                try
                {
                    // All queued inserts go to the database in this one SubmitChanges call.
                    DataContext.SubmitChanges();
                }
                catch (Exception)
                {
                    // On failure the result is emptied. An empty array therefore means either that
                    // no new contact qualified or that the save threw.
                    FreshContacts.Clear();
                }
            }
            finally
            {
                if (DataContext != null)
                {
                    DataContext.Dispose();
                    DataContext = null;
                }
            }
            return FreshContacts.ToArray();
        }

        /// <summary>
        /// 为指定的联系人在指定分组中创建最近联系人
        /// </summary>
        /// <param name="MemberID">最近联系人的创建者ID</param>
        /// <param name="ContactId">新创建的最近联系人ID</param>
        /// <param name="GroupID">包含新的最近联系人的分组的ID</param>
        /// <returns>新创建的最近联系人</returns>
        public static RecentContact CreateNewContact(Guid MemberID, Guid ContactId, Guid GroupID)
        {
            // Returns null when the contact was not created: it was already stored for the member,
            // it was absent from the XML tree, or the save failed.
            return CreateNewContact(MemberID, new Guid[] { ContactId }, GroupID).FirstOrDefault();
        }

        /// <summary>
        /// 为指定的联系人在默认分组中创建最近联系人
        /// </summary>
        /// <param name="MemberID">最近联系人的创建者ID</param>
        /// <param name="ContactID">最近联系人ID</param>
        /// <returns>新创建的最近联系人</returns>
        public static RecentContact CreateNewContact(Guid MemberID, Guid ContactID)
        {
            RecentContact RtResult = null;

            JALSALIA.Members.Personnel curPersonnel = JALSALIA.Members.Instance.GetMember(ContactID) as JALSALIA.Members.Personnel;
            // The contact goes into whatever group ContactGroup.GetDeafultGroup returns.
            Guid defaultGroupID = ContactGroup.GetDeafultGroup().ID;
            RtResult = RecentContact.CreateNewContact(MemberID, ContactID, defaultGroupID);
            return RtResult;
        }
        #endregion

        #region 成员读取
        /// <summary>
        /// 根据用户成员id读取用户最近联系人列表
        /// </summary>
        /// <param name="MemberID">用户成员ID</param>
        /// <returns>最近用户联系人文件列表</returns>
        public static List<RecentContact> GetRecentContactList(Guid MemberID)
        {
            List<RecentContact> RtResult = null;
            using (RecentContactDataClassesDataContext DataContext = new RecentContactDataClassesDataContext())
            {
                //下面是使用表达树的方法构造相应的结果集，实际中发现，字段越多，表达树的表达式的数量越多
                var NormalQuery= DataContext.App_RecentContact.Where(it => it.MemberID == MemberID)
                    .OrderByDescending(it => it.ContactDate);
                var LambdaExressionParameter = Expression.Parameter(typeof(App_RecentContact), "it");
                // Builds the equivalent of it => new RecentContact { MemberID = it.MemberID, ...,
                // ContatctDate = it.ContactDate } by binding each setter to the matching column
                // getter. Adding a property to the projection means adding another Bind here.
                MemberInitExpression InitMemberExpression = Expression.MemberInit(Expression.New(typeof(RecentContact).GetConstructor(new Type[] { })),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_MemberID", new Type[] { typeof(Guid) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_MemberID", new Type[] { }))),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_ContactID", new Type[] { typeof(Guid) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_ContactID", new Type[] { }))),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_GroupID", new Type[] { typeof(Guid) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_GroupID", new Type[] { }))),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_ContactName", new Type[] { typeof(string) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_ContactName", new Type[] { }))),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_CityCode", new Type[] { typeof(string) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_CityCode", new Type[] { }))),
                          Expression.Bind(typeof(RecentContact).GetMethod("set_ContatctDate", new Type[] { typeof(DateTime) }), Expression.Property(LambdaExressionParameter, typeof(App_RecentContact).GetMethod("get_ContactDate", new Type[] { })))
                 );
                // The tree is passed to Select so LINQ to SQL applies the projection as part of
                // the query. The list is materialised before the context is disposed.
                RtResult = NormalQuery.Select(Expression.Lambda<Func<App_RecentContact, RecentContact>>(InitMemberExpression, new ParameterExpression[] { LambdaExressionParameter })).ToList();
            }
            return RtResult;
        }

        /// <summary>
        /// 根据用户成员id和分组id读取用户最近联系人列表
        /// </summary>
        /// <param name="MemberID">用户成员ID</param>
        /// <param name="GroupID">分组ID</param>
        /// <returns>最近用户联系人文件列表</returns>
        public static List<RecentContact> GetRecentContactList(Guid MemberID, Guid GroupID)
        {
            List<RecentContact> RtResult = null;
            // Loads all of the member's contacts, then filters by group in memory, which keeps the
            // newest-first order.
            RtResult = RecentContact.GetRecentContactList(MemberID).Where(it=>it.GroupID==GroupID).ToList();
            return RtResult;
        }
        #endregion
    }
}
