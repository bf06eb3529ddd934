/*
 * Maps rows of the App_RecentContact_Group table to ContactGroup objects and writes changes back.
 * Each method opens its own RecentContactDataClassesDataContext and disposes it before returning.
 * The lookups return null when no row matches, and CreateNewGroup reuses an existing row with the
 * same member and name instead of adding a second one. GetDeafultGroup takes the member ID from
 * the session and finds or creates that member's group named "常用联系人". Instances keep no link to a
 * context, so Rename and Delete look the row up again by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Applications.MemberSystem
{
    public class ContactGroup
    {
        #region fields
        /// <summary>
        /// 主键
        /// </summary>
        public Guid ID { get { return _ID; } set { _ID = value; } }
        /// <summary>
        /// 用户ID，就是这个组所属于的人的ID
        /// </summary>
        public Guid MemberID { get { return _MemberID; } set { _MemberID = value; } }
        /// <summary>
        /// 组的名称
        /// </summary>
        public string GroupName { get { return _GroupName; } set { _GroupName = value; } }

        #endregion
        #region private_property
        private Guid _ID = Guid.Empty;
        private Guid _MemberID = Guid.Empty;
        private string _GroupName = string.Empty;
        #endregion


        #region constructor
        public ContactGroup() { }
        #endregion

        #region methods
        /// <summary>
        /// Changes the stored row and the in-memory GroupName together. Returns false when no row
        /// has this ID, and also when SubmitChanges throws, by which point GroupName has already
        /// been set.
        /// </summary>
        public bool Rename(string Name)
        {
            bool result = false;
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                var item = dc.App_RecentContact_Group.FirstOrDefault(it => it.ID == ID);
                if (item != null)
                {
                    item.Name = Name;
                    GroupName = Name;
                    result = true;
                }
                try
                {
                    dc.SubmitChanges();
                }
                catch (Exception) { result = false; }
            }
            return result;
        }

        /// <summary>
        /// 获取组
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public static ContactGroup GetGroupByID(System.Guid GroupID)
        {
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                var item = dc.App_RecentContact_Group.FirstOrDefault(it => it.ID == GroupID);
                if (item != null)
                    return new ContactGroup()
                    {
                        GroupName = item.Name,
                        ID = item.ID,
                        MemberID = item.MemberID
                    };
            }
            return null;
        }
        /// <summary>
        /// 通过名称获取组
        /// </summary>
        /// <param name="MemID"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static ContactGroup GetMemberGroupByName(Guid MemID, string Name)
        {
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                var item = dc.App_RecentContact_Group.FirstOrDefault(it => it.MemberID == MemID && it.Name == Name);
                if (item != null)
                    return new ContactGroup()
                    {
                        GroupName = item.Name,
                        ID = item.ID,
                        MemberID = item.MemberID
                    };
            }
            return null;
        }

        /// <summary>
        /// The ID parameter is the owning member's ID, not a group key; a new group gets a fresh
        /// Guid as its key. Returns null if the lookup or the submit throws.
        /// </summary>
        public static ContactGroup CreateNewGroup(Guid ID, string Name)
        {
            ContactGroup  result = null; 
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                var group = new App_RecentContact_Group()
                {
                    ID = System.Guid.NewGuid(),
                    MemberID = ID,
                    Name = Name
                };
                try
                {
                    var item = dc.App_RecentContact_Group.FirstOrDefault(it => it.MemberID == ID && it.Name == Name);
                    // When the member already has a group with this name, that row is kept and the
                    // newly built object is discarded. Calling this twice with the same member and
                    // name therefore leaves one row, and both calls return its ID.
                    if (item == null)
                        dc.App_RecentContact_Group.InsertOnSubmit(group);
                    else group = item;
                    dc.SubmitChanges();
                    // Built from group, which by now is either the inserted row or the existing
                    // one.
                    result = new ContactGroup() { ID = group.ID, MemberID = group.MemberID, GroupName = group.Name};
                }catch(Exception){}
            }
            return result;
        }
        /// <summary>
        /// Returns an empty list, not null, when the member has no groups. ToList runs the query
        /// while the context is still open.
        /// </summary>
        public static List<ContactGroup> GetMemberGroupList(System.Guid MemID)
        {
            List<ContactGroup> result = null;
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                result = (from it in dc.App_RecentContact_Group
                          where it.MemberID == MemID
                          select new ContactGroup()
                          {
                              ID = it.ID,
                              MemberID = it.MemberID,
                              GroupName = it.Name
                          }).ToList();
            }
            return result;
        }

        public static ContactGroup GetDeafultGroup()
        {
            // Needs a current HttpContext with a session. It throws if "MemID" is missing or its
            // text is not a Guid.
            Guid MemID = new Guid(HttpContext.Current.Session["MemID"].ToString());
            // Looks the group up first and creates it only if it is missing. CreateNewGroup checks
            // the name again in its own context, so a group created between the two calls is
            // reused rather than duplicated.
            ContactGroup result = GetMemberGroupByName(MemID, "常用联系人");
            if (result != null)
                return result;
            else
                return CreateNewGroup(MemID, "常用联系人");
        }
        public bool Delete()
        {
            bool result = false;
            using (RecentContactDataClassesDataContext dc = new RecentContactDataClassesDataContext())
            {
                var item = dc.App_RecentContact_Group.FirstOrDefault(it => it.ID == ID);
                // A group is deleted only while no App_RecentContact row has this group's ID.
                // Otherwise the method returns false and the row stays.
                if (item != null && dc.App_RecentContact.Where(it => it.GroupID == ID).Count() == 0)//没人员才允许删除
                {
                    dc.App_RecentContact_Group.DeleteOnSubmit(item);
                    result = true;
                }
                try
                {
                    // If the delete fails on submit, result is reset to false. When nothing was
                    // marked for deletion, the submit has no changes to send.
                    dc.SubmitChanges();
                }
                catch (Exception) { result = false; }
            }
            return result;
        }
        #endregion
    }
}
