/*
 * Keeps a process-wide XML copy of the organisation tree (departments, stations and personnel) and
 * of the roles, and offers static operations that change those members through
 * JALSALIA.Members.Instance. Each changing method looks members up by Guid, takes XML snapshots
 * before the change, calls the member's own Insert, Update, Delete, SetOrder or move method,
 * raises OnInsert, OnUpdate or OnDelete, and then writes an event-log entry. The static
 * constructor builds _Members and _Roles and subscribes three private handlers, so on each raise
 * those handlers patch the cached XML under _SyncRoot before any later subscriber runs. The
 * Members and Roles properties hand out parsed copies of that cache. MemberUpdateEventArgsParse
 * turns an UpdateEventArgs back into a typed structure by reading the array layout that each
 * raising method builds. Logging reads HttpContext.Current, so the changing methods expect to run
 * inside a request whose session holds an "OnLineUser".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using JALSALIA.Members;
using System.Diagnostics;
using JALSALIA.EventLog;
using JALSALIA.Common;
using ID = Share.ID;
namespace JALSALIA.Extensions
{
    public static class Member
    {
        /// <summary>
        /// Carries the members as they are after an update, together with XML snapshots taken
        /// before it. The order and length of both arrays depend on UpdateAction, and Parse reads
        /// them by position, so a caller that raises an update must keep the layout of the action
        /// it uses.
        /// </summary>
        public class UpdateEventArgs : EventArgs
        {
            public UpdateEventArgs(MemberCommon[] member, XElement[] oldmember, UpdateAction updateAction)
            {
                this.Member =  member;
                this.OldMember = oldmember;
                this.UpdateAction = updateAction;
            }

            public MemberCommon[] Member { get; private set; }
            public XElement[] OldMember { get; private set; }
            public UpdateAction UpdateAction { get; private set; }
        }
        /// <summary>
        /// Member is XML captured before Delete ran, so handlers can still read the deleted
        /// member's ID and shape. OldParent lists the containers whose cached XML must be rebuilt;
        /// DeleteRole passes the role itself here.
        /// </summary>
        public class DeleteEventArgs : EventArgs
        {
            public DeleteEventArgs(XElement member, MemberCommon[] parent)
            {
                this.Member = member;
                this.OldParent = parent;
            }

            public XElement Member { get; private set; }
            public MemberCommon[] OldParent { get; private set; }
        }
        /// <summary>
        /// NewParent is the container the member was added to. InsertRole passes the role as both
        /// values, and Member_OnInsert checks the member's type before it uses NewParent.
        /// </summary>
        public class InsertEventArgs : EventArgs
        {
            public InsertEventArgs(MemberCommon member, MemberCommon parent)
            {
                this.Member = member;
                this.NewParent = parent;
            }

            public MemberCommon Member { get; private set; }
            public MemberCommon NewParent { get; private set; }
        }
        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
        public delegate void InsertEventHandler(object sender, InsertEventArgs e);
        /// <summary>
        /// Chooses the branch in MemberUpdateEventArgsParse.Parse and fixes the array layout of
        /// UpdateEventArgs. For example Move means Member = {moved dept, old parent dept, target
        /// dept} and OldMember = {old parent XML, target XML}, as MoveDept builds them.
        /// </summary>
        public enum UpdateAction
        {
            Edit,
            Move,
            SetSection,
            SetPersonnel,
            Freezed,
            Remove,
            SetOrder
        }

        /// <summary>
        /// Static events shared by the whole process. The static constructor subscribes the cache
        /// handlers before any outside code can touch these events, so those handlers run first and
        /// outside subscribers already see refreshed Members and Roles.
        /// </summary>
        public static event UpdateEventHandler OnUpdate;
        public static event DeleteEventHandler OnDelete;
        public static event InsertEventHandler OnInsert;

        /// <summary>
        /// XML of the whole tree from the root department. The static constructor builds it once,
        /// and after that UpdateData changes it in place; callers only ever get a reparsed copy
        /// through the Members property.
        /// </summary>
        private static XElement _Members;
        /// <summary>
        /// Root "Roles" element holding one child per role. Member_OnInsert appends to it,
        /// Member_OnDelete removes from it and UpdateData refreshes nodes in it.
        /// </summary>
        private static XElement _Roles;
        /// <summary>
        /// Single lock guarding both _Members and _Roles, for the handlers' writes and for the
        /// copying in the property getters.
        /// </summary>
        private static readonly object _SyncRoot = new object();

        /// <summary>
        /// Raises OnUpdate with the type object of JALSALIA.Members.Instance as sender, not an
        /// instance. Handlers run synchronously in subscription order, so the cache is patched
        /// before this call returns.
        /// </summary>
        public static void OnUpdateEventHandler(UpdateEventArgs e)
        {
            if (OnUpdate != null)
                OnUpdate(typeof(JALSALIA.Members.Instance), e);
        }

        /// <summary>
        /// Raises OnDelete the same way; Member_OnDelete runs first and removes the member from the
        /// cached XML.
        /// </summary>
        public static void OnDeleteEventHandler(DeleteEventArgs e)
        {
            if (OnDelete != null)
                OnDelete(typeof(JALSALIA.Members.Instance), e);
        }

        /// <summary>
        /// Raises OnInsert the same way; Member_OnInsert runs first and refreshes the new member's
        /// container in the cache.
        /// </summary>
        public static void OnInsertEventHandler(InsertEventArgs e)
        {
            if (OnInsert != null)
                OnInsert(typeof(JALSALIA.Members.Instance), e);
        }

        public static bool Initialize = false;
        /// <summary>
        /// Creates a Personnel under station iStationID and returns its ID. With no user name
        /// given, one is derived from strName by ConvertToPinYin. When the station rejects the name
        /// with RepeatedUserNameException, a counter is appended and the insert is tried again: a
        /// base "zhangsan" tries "zhangsan", then "zhangsan1", then "zhangsan2", until one is
        /// accepted. Any other exception propagates before an event is raised or a log entry is
        /// written.
        /// </summary>
        public static Guid InsertUser(string strName, string strUserName, string strPassword,bool bFrozen, Guid iStationID)
        {
            Guid tmpID = ID.Empty;
            Station tmpStation = JALSALIA.Members.Instance.GetMember(iStationID) as Station;
            string strNewUserName = strUserName;
            // Null or empty falls back to the pinyin of the display name; a given user name is
            // used exactly as passed.
            if (string.IsNullOrEmpty(strNewUserName)) strNewUserName = ConvertToPinYin(strName);
            Personnel tmpPersonnel = new Personnel();
            tmpPersonnel.Name = strName;
            tmpPersonnel.Password = strPassword;
            tmpPersonnel.UserName = strNewUserName;
            tmpPersonnel.Frozen = bFrozen;
            // The suffix is always appended to strNewUserName, not to the name of the previous
            // attempt, so retries give "name1", "name2" and never "name12".
            int i = 1;
            bool boRepeat;
            // The loop ends only when InsertPersonnel returns without a RepeatedUserNameException;
            // each retry goes back to the same station with the same Personnel object and only a
            // new UserName.
            do
            {
                try
                {
                    tmpStation.InsertPersonnel(tmpPersonnel);
                    boRepeat = false;
                    // Read only after the insert has succeeded, so a failed attempt never leaves a
                    // stale ID.
                    tmpID = tmpPersonnel.ID;
                }
                catch (RepeatedUserNameException)
                {
                    tmpPersonnel.UserName = strNewUserName + i.ToString();
                    i++;
                    boRepeat = true;
                }
            } while (boRepeat);
            // Member_OnInsert reacts by rebuilding the station's node in _Members, which then
            // includes the new personnel.
            OnInsertEventHandler(new InsertEventArgs(tmpPersonnel, tmpStation));
            // Logging is skipped when the personnel has no ID after the insert.
            if (tmpID != Guid.Empty)
            {
                Log log = new Log();
                // Client address as the web server reports it. This and the session lookup below
                // need a current HTTP request, which every logging method in this class requires.
                log.Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                // A fresh XML of the station with its child elements removed, so the log records
                // only the station's own attributes and not every personnel under it.
                XElement dept = tmpStation.ToXElement();
                dept.Elements().Remove();
                log.Data = "在岗位“\r\n" + dept.ToString() + "\r\n”下增加一个新用户“\r\n" + tmpPersonnel.ToXElement().ToString() + "\r\n”成功！";
                log.Level = EventLogEntryType.Information;
                log.Opcode = "增加";
                log.TimeCreated = DateTime.Now;
                log.Title = "成员管理";
                // Name of the person logged into this session, taken from the OnLineUser object
                // stored under "OnLineUser".
                log.UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name;
                EventLog.InsertLog(log);
            }
            return tmpID;
        }
        /// <summary>
        /// 编辑人员
        /// </summary>
        /// <param name="iMemberID">要编辑人员的ID</param>
        /// <param name="strName">新名称</param>
        /// <param name="strUserName">新用户名</param>
        /// <param name="strPassword">新密码</param>
        /// <param name="strDescription">新描述</param>
        /// <param name="bFrozen">是否冻结</param>
        public static bool UpdateUser(Guid iMemberID, string strName, string strUserName, string strPassword, string strDescription, bool bFrozen)
        {
            // Returns false only when Update throws RepeatedUserNameException. The new values are
            // already set on the Personnel object before Update runs, and in that case no event is
            // raised and nothing is logged. Other exceptions propagate.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iMemberID) as MemberCommon;
            XElement[] oldData = new XElement[1];
            MemberCommon[] newData = new MemberCommon[1];
            Personnel tmpPersonnel = tmpMemberCommon as Personnel;
            // The snapshot is taken before any property changes; it becomes OldMember[0] and the
            // "before" part of the log text.
            oldData[0] = tmpPersonnel.ToXElement();
            // Null or empty name, password and user name keep the current values. The description
            // differs: null keeps it, an empty string clears it. Frozen is always overwritten with
            // bFrozen.
            if (!string.IsNullOrEmpty(strName)) tmpPersonnel.Name = strName;
            if (!string.IsNullOrEmpty(strPassword)) tmpPersonnel.Password = strPassword;
            if (!string.IsNullOrEmpty(strUserName)) tmpPersonnel.UserName = strUserName;
            if (strDescription != null) tmpPersonnel.Explain = strDescription;
            tmpPersonnel.Frozen = bFrozen;
            try
            {
                tmpPersonnel.Update();
                newData[0] = tmpPersonnel;
                // Single-element arrays, which the Edit branch of Parse reads at index 0 to build
                // an EditPersonnel.
                OnUpdateEventHandler(new UpdateEventArgs(newData, oldData, UpdateAction.Edit));
                boReturn = true;
            }
            catch (RepeatedUserNameException)
            {
            }
            // A log entry is written only when Update succeeded.
            if (boReturn)
            {
                EventLog.InsertLog(new Log() { 
                          Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                          Data = "修改用户“\r\n" + oldData[0].ToString() + "\r\n”成“\r\n" + newData[0].ToXElement().ToString() + "\r\n”成功！", 
                          Level = EventLogEntryType.Information, 
                          Opcode = "修改", 
                          TimeCreated = DateTime.Now, 
                          Title = "成员管理", 
                          UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name });
            }
            return boReturn;
        }
        /// <summary>
        /// 删除人员
        /// </summary>
        /// <param name="iMemberID">要删除人员的ID</param>
        public static bool DeleteUser(Guid iMemberID)
        {
            // Deletes the personnel iMemberID and returns true; an exception from Delete
            // propagates before the event and the log.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iMemberID) as MemberCommon;
            Personnel tmpPersonnel = tmpMemberCommon as Personnel;
            // XML and station list are read before Delete, so the event and the log can still
            // describe the personnel and where it was.
            XElement tmpOXE = tmpPersonnel.ToXElement();
            Station[] tmpStation = tmpPersonnel.GetStations();
            tmpPersonnel.Delete();
            // The former stations go in as OldParent, so Member_OnDelete rebuilds each of them in
            // _Members, now without this personnel, and also removes it from every role in _Roles.
            OnDeleteEventHandler(new DeleteEventArgs(tmpOXE, tmpStation));
            boReturn = true;
            if (boReturn)
            {
                // Fresh XML of each former station with its children removed through the Elements
                // extension over the array, so the log lists only the stations' own attributes.
                XElement[] tmpStations = (from s in tmpStation select s.ToXElement()).ToArray();
                tmpStations.Elements().Remove();
                EventLog.InsertLog(new Log()
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                                           Data = "删除岗位“\r\n" + string.Join("\r\n", (from s in tmpStations select s.ToString()).ToArray()) + "\r\n”下的用户“\r\n" + tmpOXE.ToString() + "\r\n”成功！",
                                           Level = EventLogEntryType.Information,
                                           Opcode = "删除",
                                           TimeCreated = DateTime.Now,
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 板或部门
        /// </summary>
        /// <param name="strName">部门或板名称</param>
        /// <param name="strDescription">描述</param>
        /// <param name="iParentDeptID">上级部门ID</param>
        public static Guid InsertDept(string strName, string strDescription, Guid iParentDeptID)
        {
            // Adds a department with the given name and description under iParentDeptID and
            // returns the new ID. Member_OnInsert then rebuilds the parent's node in _Members,
            // which includes the new child.
            Guid tmpID = ID.Empty;
            Dept tmpDept = JALSALIA.Members.Instance.GetMember(iParentDeptID) as Dept;
            Dept tmpDeptNew = new Dept();
            tmpDeptNew.Name = strName;
            tmpDeptNew.Explain = strDescription;
            // The parent is found with an "as Dept" cast, so iParentDeptID must name a department.
            tmpDept.InsertDept(tmpDeptNew);
            OnInsertEventHandler(new InsertEventArgs(tmpDeptNew, tmpDept));
            tmpID = tmpDeptNew.ID;
            if (tmpID != Guid.Empty)
            {
                XElement tmp = tmpDept.ToXElement();
                // Children are stripped so the log shows the parent's own attributes and not its
                // whole subtree.
                tmp.Elements().Remove();
                EventLog.InsertLog(new Log()
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                                           Data = "在“\r\n" + tmp.ToString() + "\r\n”中增加一个新部门“\r\n" + tmpDeptNew.ToXElement().ToString() + "\r\n”成功！",
                                           Level = EventLogEntryType.Information,
                                           Opcode = "增加",
                                           TimeCreated = DateTime.Now,
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return tmpID;
        }
        /// <summary>
        /// 编辑部门
        /// </summary>
        /// <param name="iDeptID">部门ID</param>
        /// <param name="strName">部门名称</param>
        /// <param name="strDescription">描述</param>
        public static bool UpdateDept(Guid iDeptID, string strName, string strDescription)
        {
            // Renames or re-describes department iDeptID and returns true; an exception from
            // Update propagates before the event. Null or empty name keeps the current name; a
            // null description keeps it and an empty string clears it.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iDeptID) as MemberCommon;
            XElement[] oldData = new XElement[1];
            MemberCommon[] newData = new MemberCommon[1];
            Dept tmpDept = tmpMemberCommon as Dept;
            oldData[0] = tmpDept.ToXElement();
            if (!string.IsNullOrEmpty(strName)) tmpDept.Name = strName;
            if (strDescription != null) tmpDept.Explain = strDescription;
            tmpDept.Update();
            newData[0] = tmpDept;
            // Handlers see OldMember[0] with its full subtree, because the snapshot is only
            // stripped below, after they have run.
            OnUpdateEventHandler(new UpdateEventArgs(newData,oldData, UpdateAction.Edit));
            boReturn = true;
            if (boReturn)
            {
                XElement tmpOldData = oldData[0];
                // This strips the same XElement that was passed as OldMember; synchronous handlers
                // have already seen it whole, but a subscriber that kept the array later sees it
                // without children.
                tmpOldData.Elements().Remove();
                // Fresh XML after the update, stripped the same way, for the "after" half of the
                // log text.
                XElement tmpNewData = newData[0].ToXElement();
                tmpNewData.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "修改部门“\r\n" + tmpOldData.ToString() + "\r\n”为“\r\n" + tmpNewData.ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="iDeptID">部门ID</param>
        public static bool DeleteDept(Guid iDeptID)
        {
            // Deletes department iDeptID and returns true. The XML and parent departments are read
            // before Delete, so the event and the log still have them.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iDeptID) as MemberCommon;
            Dept tmpDept = tmpMemberCommon as Dept;
            XElement tmpOXE = tmpDept.ToXElement();
            // Parents are read through MemberCommon. They go in as OldParent, so Member_OnDelete
            // rebuilds each parent's cached node without this department.
            Dept[] tmpXDS = tmpMemberCommon.GetParentDepts();
            tmpDept.Delete();
            OnDeleteEventHandler(new DeleteEventArgs(tmpOXE, tmpXDS));
            boReturn = true;
            if (boReturn)
            {
                // Parents' own attributes only, for the log text.
                XElement[] tmpMc = (from d in tmpXDS select d.ToXElement()).ToArray();
                tmpMc.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "删除父部门“\r\n" + string.Join("\r\n", (from d in tmpMc select d.ToString()).ToArray()) + "\r\n”下的子部门“\r\n" + tmpOXE.ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "删除", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }

        /// <summary>
        /// 添加岗位
        /// </summary>
        /// <param name="strName">岗位名称</param>
        /// <param name="strDescription">描述</param>
        /// <param name="iParentDeptID">部门ID</param>
        public static Guid InsertStation(string strName, string strDescription, Guid iParentDeptID)
        {
            // Adds a station with the given name and description under department iParentDeptID
            // and returns its ID, despite the variable's name; Member_OnInsert rebuilds the
            // department's cached node.
            Guid boReturn = ID.Empty;
            Dept tmpDept = JALSALIA.Members.Instance.GetMember(iParentDeptID) as Dept;
            Station tmpStation = new Station();
            tmpStation.Name = strName;
            tmpStation.Explain = strDescription;
            tmpDept.InsertStation(tmpStation);
            OnInsertEventHandler(new InsertEventArgs(tmpStation, tmpDept));
            boReturn = tmpStation.ID;
            if (boReturn != Guid.Empty)
            {
                XElement tmp = tmpDept.ToXElement();
                // The department's children are stripped for the log, leaving its own attributes.
                tmp.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "在部门“\r\n" + tmp.ToString() + "\r\n”下增加一个新岗位“\r\n" + tmpStation.ToXElement().ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "增加", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 编辑岗位
        /// </summary>
        /// <param name="iStationID">岗位ID</param>
        /// <param name="strName">岗位名称</param>
        /// <param name="strDescription">描述</param>
        public static bool UpdateStation(Guid iStationID, string strName, string strDescription)
        {
            // Same pattern as UpdateDept, but for a station: snapshot, change name and description
            // under the same null and empty rules, Update, raise Edit, then log stripped before
            // and after XML.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iStationID) as MemberCommon;
            XElement[] oldData = new XElement[1];
            MemberCommon[] newData = new MemberCommon[1];
            Station tmpStation = tmpMemberCommon as Station;
            oldData[0] = tmpStation.ToXElement();
            if (!string.IsNullOrEmpty(strName)) tmpStation.Name = strName;
            if (strDescription != null) tmpStation.Explain = strDescription;
            tmpStation.Update();
            newData[0] = tmpStation;
            // Parse turns this Edit into an EditStation, reading Member[0] and OldMember[0].
            OnUpdateEventHandler(new UpdateEventArgs(newData, oldData, UpdateAction.Edit));       
            boReturn = true;
            if (boReturn)
            {
                XElement tmpOldData = oldData[0];
                // Strips the XElement shared with the event's OldMember, as in UpdateDept.
                tmpOldData.Elements().Remove();
                XElement tmpNewData = newData[0].ToXElement();
                tmpNewData.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "修改岗位“\r\n" + tmpOldData.ToString() + "\r\n”为“\r\n" + tmpNewData.ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 删除岗位
        /// </summary>
        /// <param name="iStationID">岗位ID</param>
        public static bool DeleteStation(Guid iStationID)
        {
            // Deletes station iStationID and returns true. Its departments from GetParentDepts
            // become OldParent, so their cached nodes are rebuilt without it.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iStationID) as MemberCommon;
            Station tmpStation = tmpMemberCommon as Station;
            XElement tmpOXE = tmpStation.ToXElement();
            Dept[] tmpXDS = tmpMemberCommon.GetParentDepts();
            tmpStation.Delete();
            OnDeleteEventHandler(new DeleteEventArgs(tmpOXE, tmpXDS));
            boReturn = true;
            if (boReturn)
            {
                // Parent departments' own attributes only, for the log.
                XElement[] tmpMc = (from d in tmpXDS select d.ToXElement()).ToArray();
                tmpMc.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "删除了部门“\r\n" + string.Join("\r\n", (from d in tmpMc select d.ToString()).ToArray()) + "\r\n”下的岗位“\r\n" + tmpOXE.ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "删除", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 添加角色
        /// </summary>
        public static Guid InsertRole(string strName, string strDescription)
        {
            // Creates a role through JALSALIA.Members.Instance and returns its ID. Roles have no
            // container, so the role is passed as both Member and NewParent.
            Guid boReturn = ID.Empty;
            Role tmpRole = new Role();
            tmpRole.Name = strName;
            tmpRole.Explain = strDescription;
            JALSALIA.Members.Instance.InsertRole(tmpRole);
            // Member_OnInsert sees MemberType.Role and appends the role's XML to _Roles instead of
            // rebuilding a parent.
            OnInsertEventHandler(new InsertEventArgs(tmpRole, tmpRole));
            boReturn = tmpRole.ID;
            if (boReturn != Guid.Empty)
            {
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "添加角色“\r\n" + tmpRole.ToXElement().ToString() + "\r\n”成功!“", 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "添加", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 更新角色
        /// </summary>
        public static bool UpdateRole(Guid iRoleID, string strName, string strDescription)
        {
            // Same pattern as UpdateDept, for a role. UpdateData refreshes the role's node in
            // _Roles and any matching node in _Members.
            bool boReturn = false;
            Role tmpRole = JALSALIA.Members.Instance.GetMember(iRoleID) as Role;
            XElement[] oldData = new XElement[1];
            MemberCommon[] newData = new MemberCommon[1];
            oldData[0] = tmpRole.ToXElement();
            if (!string.IsNullOrEmpty(strName)) tmpRole.Name = strName;
            if (strDescription != null) tmpRole.Explain = strDescription;
            tmpRole.Update();
            newData[0] = tmpRole;
            // Parse has no Role case under Edit, so an Edit event for a role parses to null.
            OnUpdateEventHandler(new UpdateEventArgs(newData ,oldData, UpdateAction.Edit));
            boReturn = true;
            if (boReturn)
            {
                XElement tmpOldData = oldData[0];
                // Strips the snapshot that was passed as OldMember, as in UpdateDept.
                tmpOldData.Elements().Remove();
                XElement tmpNewData = newData[0].ToXElement();
                tmpNewData.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把角色“\r\n" + tmpOldData.ToString() + "\r\n”修改成“\r\n" + tmpNewData.ToString() + "\r\n”成功!“" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 删除角色
        /// </summary>
        public static bool DeleteRole(Guid iRoleID)
        {
            // Deletes role iRoleID and returns true; an exception from Delete propagates before
            // the event.
            bool boReturn = false;
            MemberCommon memberCommon = JALSALIA.Members.Instance.GetMember(iRoleID) as MemberCommon;
            Role tmpRole = memberCommon as Role;
            XElement tmpOXE = tmpRole.ToXElement();
            // Removes grandchildren only, so the snapshot keeps the role's direct child elements
            // but drops everything below them, for both the event and the log.
            tmpOXE.Elements().Elements().Remove();
            tmpRole.Delete();
            // The role passes itself as OldParent. Member_OnDelete skips UpdateData when the XML
            // element is named "role" in any letter case, and then removes every node in _Roles
            // whose ID matches.
            OnDeleteEventHandler(new DeleteEventArgs(tmpOXE, new MemberCommon[] { memberCommon }));
            boReturn = true;
            if (boReturn)
            {
                EventLog.InsertLog(new Log()
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "删除角色“" + tmpOXE.ToString() + "”成功！",
                                           Level = EventLogEntryType.Information,
                                           Opcode = "删除", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理", 
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 设置角色中成员
        /// </summary>
        public static void SetRoleMember(Guid RoleID, string MemberList)
        {
            // Replaces the members of role RoleID with the IDs in MemberList, separated by ";",
            // with empty entries dropped. Only the differences are applied: with old members {A,
            // B} and the list "B;C", A is removed and C is inserted, while B stays. An unknown
            // role ID does nothing: no event and no log.
            Role tmpRole = JALSALIA.Members.Instance.GetMember(RoleID) as Role;
            if (tmpRole != null)
            {
                XElement tmpOldData = tmpRole.ToXElement();
                // Grandchildren removed, as in DeleteRole, so the "before" XML shows the role and
                // its direct children.
                tmpOldData.Elements().Elements().Remove();
                MemberCommon[] tmpOldChild = tmpRole.GetChildMembers();
                // Members are fetched in one call from the IDs that ID.GetIdArrayByStringArray
                // gives for the split list.
                MemberCommon[] tmpNewChild = JALSALIA.Members.Instance.GetMember(ID.GetIdArrayByStringArray(MemberList.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)));
                // Except compares by MemberCommon's equality and also drops duplicates, so a
                // member listed twice is inserted once.
                MemberCommon[] tmpDeleteMember = tmpOldChild.Except(tmpNewChild).ToArray();
                MemberCommon[] tmpInsertMember = tmpNewChild.Except(tmpOldChild).ToArray();
                // Removals run before insertions, and both use the role's own methods, which the
                // cache reads back through ToXElement when handlers run.
                foreach (MemberCommon it in tmpDeleteMember) tmpRole.DeleteMember(it);
                foreach (MemberCommon it in tmpInsertMember) tmpRole.InsertMember(it);
                // Raised as Edit with the role, so Parse returns null for it; UpdateData still
                // refreshes the role in _Roles.
                OnUpdateEventHandler(new UpdateEventArgs(new MemberCommon[] { tmpRole }, new XElement[] { tmpOldData }, UpdateAction.Edit));
                XElement tmpNewData = tmpRole.ToXElement();
                tmpNewData.Elements().Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把角色的成员从“\r\n" + tmpOldData.ToString() + "\r\n”改变成“\r\n" + tmpNewData.ToString() + "\r\n”成功！“" , 
                                           Level = EventLogEntryType.Information,
                                           Opcode = "修改",
                                           TimeCreated = DateTime.Now,
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
        }
        /// <summary>
        /// 设置人员岗位的级别
        /// </summary>
        /// <param name="PersonnelID">人员ID</param>
        /// <param name="StationList">需要排序的岗位ID</param>
        public static bool SetStationLevel(Guid PersonnelID, string StationList)
        {

            // Gives the stations of personnel PersonnelID an order: StationList holds Guids
            // separated by ",", and positions start at 1. IDs that no member matches are skipped
            // without using up a position, so "s1,unknown,s2" gives s1 = 1 and s2 = 2. A personnel
            // with no station returns true at once, with no event and no log.
            int level = 1;
            bool boReturn = false;
            Personnel tmpPersonnel = JALSALIA.Members.Instance.GetMember(PersonnelID) as Personnel;
            Station[] tmpStations = tmpPersonnel.GetStations();
            //人员不在任何岗位时没有可排序的岗位
            if (tmpStations.Length == 0) return true;
            // The department in the event is the first parent of the first station, even when the
            // stations belong to several departments.
            Dept tmpDept = tmpStations[0].GetParentDepts()[0];
            XElement[] oldData = (from s in tmpStations select s.ToXElement()).ToArray();
            // These stripped copies serve only as the "before" text of the log.
            oldData.Elements().Remove();
            string strStation = string.Join(";", (from it in tmpStations select it.ID.ToString()).ToArray());
            // OldMember layout for SetSection: {personnel XML, dept XML, then each station's full
            // XML before ordering}. Parse skips the first two to fill OldStations.
            XElement[] newData = new XElement[] { tmpPersonnel.ToXElement(), tmpDept.ToXElement() }.Concat(from s in tmpStations select s.ToXElement()).ToArray();
            // The list is split on ","; SetStationUser and SetRoleMember use ";".
            foreach (Guid id in ID.GetIdArrayByStringArray(StationList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)))
            {
                MemberCommon tmpStation = JALSALIA.Members.Instance.GetMember(id);
                if (tmpStation != null)
                {
                    tmpPersonnel.SetOrder(tmpStation as Station, level);
                    level++;
                }
            }
            // Member layout matches: {personnel, dept, the stations as GetStations returns them
            // after ordering}.
            OnUpdateEventHandler(new UpdateEventArgs(new MemberCommon[] { tmpPersonnel, tmpDept }.Concat(tmpPersonnel.GetStations()).ToArray(), newData, UpdateAction.SetSection));
            boReturn = true;
            if (boReturn)
            {
                // Stations after ordering with children stripped, for the "after" text of the log.
                XElement[] tmpPerson = (from s in tmpPersonnel.GetStations() select s.ToXElement()).ToArray();
                tmpPerson.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把人员“\r\n" + tmpPersonnel.ToXElement().ToString() + "\r\n”的岗位顺序从“\r\n" + string.Join("\r\n", (from s in oldData select s.ToString()).ToArray()) + "\r\n”设置成“\r\n" + string.Join("\r\n", (from s in tmpPerson select s.ToString()).ToArray()) + "\r\n”成功!“", 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// Sets the two governor stations of department DeptID and orders its stations. Superior
        /// and Satrap are Guid strings; an empty string skips that step, and an ID of a member that
        /// is not a station is ignored. A malformed Guid throws FormatException from the Guid
        /// constructor, and no event or log follows.
        /// </summary>
        public static void SetDeptStationLevel(Guid DeptID, string Superior, string Satrap, string StationList)
        {
            Dept tmpDept = JALSALIA.Members.Instance.GetMember(DeptID) as Dept;
            XElement tmpOXE = tmpDept.ToXElement();
            // Removes child departments, then the grandchildren of what is left, so the log shows
            // the department with its stations as bare elements.
            tmpOXE.Elements(MemberType.Dept.ToString()).Remove();
            tmpOXE.Elements().Elements().Remove();
            string strStation = string.Join(";",(from it in tmpDept.GetStations() select it.ID.ToString()).ToArray());

            List<XElement> oldData = new List<XElement>();
            List<MemberCommon> newData = new List<MemberCommon>();
            // OldMember[0] is the department's full XML before the changes, and Member[0] the
            // department itself, the layout SetOrderByStation expects.
            oldData.Add(tmpDept.ToXElement());
            newData.Add(tmpDept);
            if (Superior.Length > 0)
            {
                MemberCommon tmp = JALSALIA.Members.Instance.GetMember(new Guid(Superior));
                if (tmp.Type == MemberType.Station)
                {
                    Station tmpStation = tmp as Station;
                    // Superior leads to SetAssignGovernor and Satrap, below, to SetGovernor.
                    tmpDept.SetAssignGovernor(tmpStation);
                }
            }
            if (Satrap.Length > 0)
            {
                MemberCommon tmp = JALSALIA.Members.Instance.GetMember(new Guid(Satrap));
                if (tmp.Type == MemberType.Station)
                {
                    Station tmpStation = tmp as Station;
                    tmpDept.SetGovernor(tmpStation);
                }
            }
            // Positions start at 2 here, not at 1 as in the other ordering methods; with "a,,b"
            // station a gets 2 and b gets 3, because empty entries are skipped.
            int level = 2;
            foreach (string StationID in StationList.Split(new char[] { ',' }))
            {
                if (StationID.Length > 0)
                {
                    // Each station's XML is taken just before its SetOrder, so OldMember follows
                    // the list order.
                    Station tmpStation = JALSALIA.Members.Instance.GetMember(new Guid(StationID)) as Station;
                    oldData.Add(tmpStation.ToXElement());
                    tmpStation.SetOrder(level);
                    newData.Add(tmpStation);
                    level++;
                }
            }
            // SetOrder needs at least one station after the department; with only governor changes
            // it falls back to Edit, which Parse turns into an EditDept.
            OnUpdateEventHandler(new UpdateEventArgs(newData.ToArray(), oldData.ToArray(), newData.Count > 1 ? UpdateAction.SetOrder : UpdateAction.Edit));
            XElement tmpNOXE = tmpDept.ToXElement();
            // Stripped in the same way as the "before" XML, so the two halves of the log can be
            // compared.
            tmpNOXE.Elements(MemberType.Dept.ToString()).Remove();
            tmpNOXE.Elements().Elements().Remove();
            EventLog.InsertLog(new Log() 
                                   {
                                       Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                       Data = "把部门岗位的顺序从“\r\n" + tmpOXE.ToString() + "\r\n”设置成“\r\n" + tmpNOXE.ToString() + "\r\n”成功！" , 
                                       Level = EventLogEntryType.Information, 
                                       Opcode = "修改", 
                                       TimeCreated = DateTime.Now, 
                                       Title = "成员管理", 
                                       UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                   });
        }
        /// <summary>
        /// 冻结或解冻
        /// </summary>
        public static bool Frozen(Guid iID)
        {
            // Flips the Frozen flag of member iID and returns whether a flip happened. Personnel,
            // departments, roles and stations are handled; any other MemberType leaves bReturn
            // false, so no event and no log follow.
            bool bReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iID);
            // Two separate snapshots of the same state: tmpOXE for the log and oldData for the
            // event's OldMember.
            XElement tmpOXE = tmpMemberCommon.ToXElement();

            XElement[] oldData = new XElement[] { tmpMemberCommon.ToXElement() };
            switch (tmpMemberCommon.Type)
            {
                case MemberType.Personnel:
                    Personnel tmpPersonnel = tmpMemberCommon as Personnel;
                    if (tmpPersonnel.Frozen)
                    {
                        tmpPersonnel.Frozen = false;
                    }
                    else
                    {
                        tmpPersonnel.Frozen = true;
                    }
                    tmpPersonnel.Update();
                    bReturn = true;
                    break;
                case MemberType.Dept:
                    Dept tmpDept = tmpMemberCommon as Dept;
                    if (tmpDept.Frozen)
                    {
                        tmpDept.Frozen = false;
                    }
                    else
                    {
                        tmpDept.Frozen = true;
                    }
                    tmpDept.Update();
                    bReturn = true;
                    break;
                case MemberType.Role:
                    Role tmpRole = tmpMemberCommon as Role;
                    if (tmpRole.Frozen)
                    {
                        tmpRole.Frozen = false;
                    }
                    else
                    {
                        tmpRole.Frozen = true;
                    }
                    tmpRole.Update();
                    bReturn = true;
                    break;
                case MemberType.Station:
                    Station tmpStation = tmpMemberCommon as Station;
                    if (tmpStation.Frozen)
                    {
                        tmpStation.Frozen = false;
                    }
                    else
                    {
                        tmpStation.Frozen = true;
                    }
                    tmpStation.Update();
                    bReturn = true;
                    break;
            }
            if (bReturn)
            {
                // Raised as Freezed. Parse reads the Frozen value after the flip into IsFreed and
                // returns null for roles.
                OnUpdateEventHandler(new UpdateEventArgs(new MemberCommon[] { tmpMemberCommon }, oldData, UpdateAction.Freezed));   
                XElement tmp = tmpMemberCommon.ToXElement();
                EventLog.InsertLog(new Log() 
                                       { 
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = string.Format("把成员从“\r\n{0}\r\n”{1}成“\r\n{2}\r\n”成功！", tmpOXE.ToString(), tmpMemberCommon.Frozen ? "冻结" : "解冻", tmp.ToString()), 
                                           Opcode = "修改", 
                                           Level = EventLogEntryType.Information, 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return bReturn;
        }
        /// <summary>
        /// 冻结或解冻
        /// </summary>
        /// <param name="bFlag">true为是 false为否</param>
        public static bool Frozen(Guid iID, bool bFlag)
        {
            // Sets Frozen to bFlag on member iID. When the member already has that state, it
            // returns true at once with no Update, no event and no log, so true does not mean that
            // anything changed. Any type outside the four cases returns false.
            bool boReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iID);
            XElement tmpOXE = tmpMemberCommon.ToXElement();
            XElement[] oldData = new XElement[] {tmpMemberCommon.ToXElement()};
            switch (tmpMemberCommon.Type)
            {
                case MemberType.Personnel:
                    Personnel tmpPersonnel = tmpMemberCommon as Personnel;
                    if (tmpPersonnel.Frozen == bFlag) return true;
                    tmpPersonnel.Frozen = bFlag;
                    tmpPersonnel.Update();
                    boReturn = true;
                    break;
                case MemberType.Dept:
                    Dept tmpDept = tmpMemberCommon as Dept;
                    if (tmpDept.Frozen == bFlag) return true;
                    tmpDept.Frozen = bFlag;
                    tmpDept.Update();
                    boReturn = true;
                    break;
                case MemberType.Role:
                    Role tmpRole = tmpMemberCommon as Role;
                    if (tmpRole.Frozen == bFlag) return true;
                    tmpRole.Frozen = bFlag;
                    tmpRole.Update();
                    boReturn = true;
                    break;
                case MemberType.Station:
                    Station tmpStation = tmpMemberCommon as Station;
                    if (tmpStation.Frozen == bFlag) return true;
                    tmpStation.Frozen = bFlag;
                    tmpStation.Update();
                    boReturn = true;
                    break;
            }
            if (boReturn)
            {
                // Same event and log as the toggling overload above.
                OnUpdateEventHandler(new UpdateEventArgs(new MemberCommon[] { tmpMemberCommon }, oldData, UpdateAction.Freezed));   
                XElement tmp = tmpMemberCommon.ToXElement();
                EventLog.InsertLog(new Log() 
                                       { 
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = string.Format("把成员从“\r\n{0}\r\n”{1}成“\r\n{2}\r\n”成功！", tmpOXE.ToString(), tmpMemberCommon.Frozen ? "冻结" : "解冻", tmp.ToString()), 
                                           Opcode = "修改",
                                           Level = EventLogEntryType.Information,
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 移动部门
        /// </summary>
        /// <param name="iDeptID">被移动的部门ID</param>
        /// <param name="iMoveDeptiD">移动的上级部门</param>
        public static bool MoveDept(Guid iDeptID, Guid iMoveDeptiD)
        {
            // Moves department iDeptID under department iMoveDeptiD and returns true. The root
            // department is refused with false, before anything changes.
            bool bReturn = false;
            MemberCommon tmpMemberCommon = JALSALIA.Members.Instance.GetMember(iDeptID);
            Dept tmpDept = tmpMemberCommon as Dept;
            if (tmpDept.Equals(JALSALIA.Members.Instance.GetRootDept())) return false;
            // Only the first parent department is treated as the source.
            Dept tmpSourceParantDept = ((MemberCommon)tmpDept).GetParentDepts()[0];
            Dept targetDept = JALSALIA.Members.Instance.GetMember(iMoveDeptiD) as Dept;
            // Member and OldMember follow the Move layout that Parse reads: {moved, source parent,
            // target} and {source parent XML, target XML}, with the snapshots taken before MoveTo.
            MemberCommon[] newData = new MemberCommon[] { tmpMemberCommon, tmpSourceParantDept, targetDept };
            XElement[] oldData = new XElement[] { tmpSourceParantDept.ToXElement(), targetDept.ToXElement() };
            tmpDept.MoveTo(targetDept);
            // UpdateData then rebuilds all three departments in _Members, so the moved node
            // appears under the target and is gone from the source.
            OnUpdateEventHandler(new UpdateEventArgs(newData, oldData, UpdateAction.Move));
            bReturn = true;
            if (bReturn)
            {
                // Snapshots for the log are taken after the move, with children stripped.
                XElement sou = tmpSourceParantDept.ToXElement();
                sou.Elements().Remove();
                XElement tar=targetDept.ToXElement();
                tar.Elements().Remove();
                XElement tm = tmpDept.ToXElement();
                tm.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把部门“\r\n" + tm.ToString() + "\r\n”从“\r\n" + sou.ToString() + "\r\n”下移动到“\r\n" + tar.ToString() + "\r\n”下成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return bReturn;
        }
        /// <summary>
        /// 设置部门顺序
        /// </summary>
        public static bool SetDeptOrder(Guid ParentDeptID, string DeptList)
        {
            // Orders the child departments of ParentDeptID: DeptList holds Guids separated by ",",
            // empty entries are skipped and positions start at 1. Each ID must name a department,
            // and a malformed ID throws from the Guid constructor.
            int level = 1;
            bool boReturn = false;
            List<XElement> oldData = new List<XElement>();
            List<MemberCommon> newData = new List<MemberCommon>();

            Dept tmpDept = JALSALIA.Members.Instance.GetMember(ParentDeptID) as Dept;
            XElement tmpOXE = tmpDept.ToXElement();
            // Removes stations, then grandchildren, so the "before" log XML shows the parent with
            // its child departments as bare elements.
            tmpOXE.Elements(MemberType.Station.ToString()).Remove();
            tmpOXE.Elements().Elements().Remove();
            oldData.Add(tmpDept.ToXElement());
            newData.Add(tmpDept);
            string strStation = string.Join(";", (from it in tmpDept.GetAllChildDepts() select it.ID.ToString()).ToArray());
            foreach (string StationID in DeptList.Split(new char[] { ',' }))
            {
                if (StationID.Length > 0)
                {
                    // The loop variable holds department IDs despite its name.
                    Dept tmpChildDept = JALSALIA.Members.Instance.GetMember(new Guid(StationID)) as Dept;
                    oldData.Add(tmpChildDept.ToXElement());
                    tmpChildDept.SetOrder(level);
                    newData.Add(tmpChildDept);
                    level++;
                }
            }
            // Parse chooses SetOrderByDept from Member[1]; with an empty DeptList only the parent
            // is sent, and Parse returns null because Member.Length < 2.
            OnUpdateEventHandler(new UpdateEventArgs(newData.ToArray(), oldData.ToArray(), UpdateAction.SetOrder));
            boReturn = true;
            if (boReturn)
            {
                // Stripped like the "before" XML so the two halves of the log line up.
                XElement tmpNOXE = tmpDept.ToXElement();
                tmpNOXE.Elements(MemberType.Station.ToString()).Remove();
                tmpNOXE.Elements().Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把部门从“\r\n" + tmpOXE.ToString() + "\r\n”从新排序成“\r\n" + tmpNOXE.ToString() + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 设置用户属于部门中的那个岗位
        /// </summary>
        public static bool SetUserStation(Guid iMemberID, Guid iDeptID, string strStationList)
        {
            // Sets which stations of department iDeptID personnel iMemberID belongs to. Every
            // station in strStationList, separated by ";", gets the personnel inserted. Then each
            // of the personnel's stations whose first parent is iDeptID and that the list does not
            // name loses it. Stations in other departments are left as they are.
            bool boReturn = false;

            // tmpString collects "memberID;" followed by each listed station ID and ";". With a
            // person in S1 and S3 of dept D and the list "S1;S2", it becomes "P;S1;S2;", and S3 is
            // removed below.
            string tmpString = iMemberID.ToString() + ";";
            Personnel tmpPersonnel = JALSALIA.Members.Instance.GetMember(iMemberID) as Personnel;
            // Stripped station XML before the change, used only for the log.
            XElement[] oldData = (from it in tmpPersonnel.GetStations() select it.ToXElement()).ToArray();
            oldData.Elements().Remove();
            Dept tmpDept = JALSALIA.Members.Instance.GetMember(iDeptID) as Dept;
            List<XElement> tmpNewData = new List<XElement>();
            List<MemberCommon> tmpNewMC = new List<MemberCommon>();
            // Event OldMember: {personnel XML, dept XML, then each station's full XML before the
            // change}.
            tmpNewData.Add(tmpPersonnel.ToXElement());
            tmpNewData.Add(tmpDept.ToXElement());
            foreach (Station it in tmpPersonnel.GetStations()) tmpNewData.Add(it.ToXElement());
            foreach (string s in strStationList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) if (s.Length > 0)
                {
                    Station tmpStation = JALSALIA.Members.Instance.GetMember(new Guid(s)) as Station;
                    tmpStation.InsertPersonnel(tmpPersonnel);
                    tmpString = tmpString + tmpStation.ID.ToString() + ";";
                }
            foreach (Station tmpStation in tmpPersonnel.GetStations())
            {
                if (tmpStation.GetParentDepts().Length > 0)
                    if (tmpStation.GetParentDepts()[0].ID == iDeptID)
                        if (tmpString.IndexOf(";" + tmpStation.ID.ToString() + ";", 1) <= 0)
                        {
                            tmpStation.DeletePersonnel(tmpPersonnel);
                        }
            }
            // Event Member: {personnel, dept, all stations after the change}, the SetSection
            // layout that Parse reads.
            tmpNewMC.Add(tmpPersonnel);
            tmpNewMC.Add(tmpDept);
            foreach (Station tmpStation in tmpPersonnel.GetStations()) tmpNewMC.Add(tmpStation);
            OnUpdateEventHandler(new UpdateEventArgs(tmpNewMC.ToArray(), tmpNewData.ToArray(), UpdateAction.SetSection));
            boReturn = true;
            if (boReturn)
            {
                // Stations after the change with children stripped, for the "after" log text.
                XElement[] newData = (from s in tmpPersonnel.GetStations() select s.ToXElement()).ToArray();
                newData.Elements().Remove();
                XElement Dpt = tmpDept.ToXElement();
                Dpt.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = string.Format("把用户“\r\n{0}\r\n”在部门“\r\n{1}\r\n”下的岗位从“\r\n{2}\r\n”调整成“\r\n{3}\r\n”成功", tmpPersonnel.ToXElement().ToString(), Dpt.ToString(), string.Join("\r\n", (from s in oldData select s.ToString()).ToArray()), string.Join("\r\n", (from s in newData select s.ToString()).ToArray())), 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理",
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 设置岗位中属于那些人员
        /// </summary>
        public static bool SetStationUser(Guid iStationID, string strUserList)
        {
            // Sets the personnel of station iStationID to the Guids in strUserList, separated by
            // ";". With current {A, B} and the list "B;C", A is removed, B is kept and C is
            // inserted. IDs of members that are not personnel are skipped. The station's first
            // parent department goes into the event.
            bool boReturn = false;
            Station ToStation = JALSALIA.Members.Instance.GetMember(iStationID) as Station;
            XElement oThisOldData = ToStation.ToXElement();
            List<XElement> newData = new List<XElement>();
            List<MemberCommon> tmpNewMC = new List<MemberCommon>();
            // OldMember layout for SetPersonnel: {station XML, parent dept XML, then each
            // personnel's XML before the change, removed ones included}.
            newData.Add(ToStation.ToXElement());
            newData.Add(ToStation.GetParentDepts()[0].ToXElement());
            // Distinct list used only to decide which current personnel stay.
            Guid[] uList = (from p in strUserList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) select new Guid(p)).Distinct().ToArray();
            List<Guid> Tmp = new List<Guid>();
            foreach (Personnel p in ToStation.GetPersonnels())
            {
                newData.Add(p.ToXElement());
                if (!uList.Contains(p.ID)) ToStation.DeletePersonnel(p);
                else Tmp.Add(p.ID);
            }
            foreach (string u in strUserList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (u.Length > 0)
                {
                    if (!Tmp.Contains(new Guid(u)))
                    {
                        MemberCommon oNewPersonal = JALSALIA.Members.Instance.GetMember( new Guid(u));
                        if (oNewPersonal.Type == MemberType.Personnel)
                        {
                            Personnel tmpPersonnel = oNewPersonal as Personnel;
                            ToStation.InsertPersonnel(tmpPersonnel);
                        }
                    }
                }
            }
            // Member layout: {station, dept, current personnel}. Parse reads index 0 as Station
            // and index 1 as Dept.
            tmpNewMC.Add(ToStation);
            tmpNewMC.Add(ToStation.GetParentDepts()[0]);
            foreach (Personnel p in ToStation.GetPersonnels())tmpNewMC.Add(p);
            OnUpdateEventHandler(new UpdateEventArgs(tmpNewMC.ToArray(), newData.ToArray(), UpdateAction.SetPersonnel));
            boReturn = true;
            if (boReturn)
            {
                XElement NToStation = ToStation.ToXElement();
                EventLog.InsertLog(new Log() 
                                       { 
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把岗位“\r\n" + oThisOldData.ToString() + "\r\n”下的用户调整成“\r\n" + NToStation.ToString() + "\r\n”成功！", 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 设置岗位中人员的级别
        /// </summary>
        public static bool SetStationUserLevel(Guid StationID, string UserList)
        {
            // Orders the personnel of station StationID: UserList holds Guids separated by ",",
            // empty entries are skipped and positions start at 1. Each ID is cast to Personnel and
            // passed to the station's SetOrder.
            int level = 1;
            bool boReturn = false;
            Station ToStation = JALSALIA.Members.Instance.GetMember(StationID) as Station;
            // Two snapshots before ordering: oldData for the log and oldStation for the event.
            XElement oldData = ToStation.ToXElement();
            List<MemberCommon> newData = new List<MemberCommon>();
            XElement[] oldStation = new XElement[] { ToStation.ToXElement() };

            newData.Add(ToStation);
            string strPersonnel = string.Join(";", (from it in ToStation.GetAllChildPersonnels() select it.ID.ToString()).ToArray());
            foreach (string personnelID in UserList.Split(new char[] { ',' }))
            {
                if (personnelID.Length > 0)
                {
                    Personnel tmpPersonnel = JALSALIA.Members.Instance.GetMember(new Guid(personnelID)) as Personnel;
                    ToStation.SetOrder(tmpPersonnel, level);
                    newData.Add(tmpPersonnel);
                    level++;
                }
            }
            // OldMember holds only the station snapshot. Parse's personnel branch copies OldMember
            // from index 1, so PersonnelOrderOldData comes out empty for events raised here.
            OnUpdateEventHandler(new UpdateEventArgs(newData.ToArray(), new XElement[] { oldStation[0] }, UpdateAction.SetOrder));
            boReturn = true;
            if (boReturn)
            {
                XElement NToStation = ToStation.ToXElement();
                EventLog.InsertLog(new Log() 
                                       { 
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把岗位“\r\n" + oldData.ToString() + "\r\n”下用户的顺序调整成“\r\n" + NToStation.ToString() + "\r\n”成功！", 
                                           Level = EventLogEntryType.Information, 
                                           Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 用户移动
        /// </summary>
        public static bool UserMove(Guid iMemberID, Guid iStationID, bool bPluralistic)
        {
            // Adds personnel iMemberID to station iStationID. When bPluralistic is false the
            // personnel is then removed from every other station it had; when true the other
            // stations stay.
            bool boReturn = false;
            
            Station tmpStation = JALSALIA.Members.Instance.GetMember(iStationID) as Station;
            Personnel tmpPersonnel = JALSALIA.Members.Instance.GetMember(iMemberID) as Personnel;
            // Stripped XML of the stations before the move, for the log.
            XElement[] tmpPersonnelOldStation = (from s in tmpPersonnel.GetStations() select s.ToXElement()).ToArray();
            tmpPersonnelOldStation.Elements().Remove();
            List<XElement> tmpOldDatas = new List<XElement>();
            List<MemberCommon> tmpNewDatas = new List<MemberCommon>();
            // OldMember: {personnel XML, target station XML, then, only when not pluralistic, each
            // station's full XML before the move}. Parse skips the first two.
            tmpOldDatas.Add(tmpPersonnel.ToXElement());
            tmpOldDatas.Add(tmpStation.ToXElement());
            tmpNewDatas.Add(tmpPersonnel);
            tmpNewDatas.Add(tmpStation);
            if (!bPluralistic)
            {
                foreach (Station it in tmpPersonnel.GetStations()) tmpOldDatas.Add(it.ToXElement());
            }
            // The insert comes first, so the loop below walks a list that includes the target
            // station, which the ID check then skips.
            tmpStation.InsertPersonnel(tmpPersonnel);
            if (!bPluralistic)
                foreach (Station it in tmpPersonnel.GetStations())
                {
                    if (tmpStation.ID!=it.ID)
                    {
                        it.DeletePersonnel(tmpPersonnel);
                        // Member gains each station the personnel was removed from, after the
                        // personnel and the target. Parse sets isPlurality when there are none,
                        // which is also the case for a non-pluralistic move of someone with no
                        // other station.
                        tmpNewDatas.Add(it);
                    }
                }
            // Raised as Remove, which Parse maps to a PersonnelMove.
            OnUpdateEventHandler(new UpdateEventArgs(tmpNewDatas.ToArray(), tmpOldDatas.ToArray(), UpdateAction.Remove));
            boReturn = true;
            if (boReturn)
            {
                // Stations after the move with children stripped, for the "after" log text.
                XElement[] newData = (from s in tmpPersonnel.GetStations() select s.ToXElement()).ToArray();
                newData.Elements().Remove();
                EventLog.InsertLog(new Log() 
                                       {
                                           Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], 
                                           Data = "把人员的岗位“\r\n" + string.Join("\r\n", (from s in tmpPersonnelOldStation select s.ToString(SaveOptions.None)).ToArray()) + "\r\n”调动成“\r\n" + string.Join("\r\n", (from s in newData select s.ToString(SaveOptions.None)).ToArray()) + "\r\n”成功！" , 
                                           Level = EventLogEntryType.Information, Opcode = "修改", 
                                           TimeCreated = DateTime.Now, 
                                           Title = "成员管理" ,
                                           UserName = (((HttpContext.Current.Session["OnLineUser"]) as OnLineUser).Personnel).Name 
                                       });
            }
            return boReturn;
        }
        /// <summary>
        /// 将用户名转换成拼音
        /// </summary>
        /// <param name="str">待转换字符串</param>
        /// <returns>全拼</returns>
        private static string ConvertToPinYin(string str)
        {
            // Builds a user name from a display name. Each character that the Microsoft
            // PinYinConverter library knows as Chinese is replaced by its first listed reading,
            // minus that reading's last character, the tone digit in this library's readings.
            // Every other character is copied unchanged. A character with several readings always
            // takes the first.
            string s = "";
            foreach (char c in str.ToCharArray())
            {
                if (Microsoft.International.Converters.PinYinConverter.ChineseChar.IsValidChar(c))
                {
                    Microsoft.International.Converters.PinYinConverter.ChineseChar zh = new Microsoft.International.Converters.PinYinConverter.ChineseChar(c);
                    s += zh.Pinyins[0].Substring(0, zh.Pinyins[0].Length - 1);
                }
                else
                {
                    s += c;
                }
            }
            return s;
        }

        /// <summary>
        /// Runs once, before the first use of any static member of this class, so
        /// JALSALIA.Members.Instance must already be able to return the root department and the
        /// roles. The handlers are subscribed here, ahead of any outside subscriber.
        /// </summary>
        static Member()
        {
            // A single ToXElement of the root department becomes the whole cached tree.
            _Members = JALSALIA.Members.Instance.GetRootDept().ToXElement();
            _Roles = new XElement("Roles");
            foreach (Role role in JALSALIA.Members.Instance.GetRoles())
            {
                _Roles.Add(role.ToXElement());
            }
            OnDelete += new DeleteEventHandler(Member_OnDelete);
            OnInsert += new InsertEventHandler(Member_OnInsert);
            OnUpdate += new UpdateEventHandler(Member_OnUpdate);
        }

        static void Member_OnUpdate(object sender, UpdateEventArgs e)
        {
            // Rebuilds each member named in the update, in both cached trees.
            UpdateData(e.Member);
        }

        static void Member_OnInsert(object sender, InsertEventArgs e)
        {
            // A role has no parent in the tree, so its XML is appended to _Roles. Any other member
            // rebuilds its container, whose fresh XML now includes the new child.
            if (e.Member.Type == MemberType.Role)
            {
                XElement Role = e.Member.ToXElement();
                lock (_SyncRoot) _Roles.Add(Role);
            }
            else UpdateData(new MemberCommon[] { e.NewParent });
        }

        static void Member_OnDelete(object sender, DeleteEventArgs e)
        {
            // The element name of the deleted member's XML, lower-cased, tells roles apart; for
            // any other member the former parents are rebuilt in both caches.
            if (!e.Member.Name.ToString().ToLower().Equals("role"))
            {
                UpdateData(e.OldParent);
            }
            // For every deleted member, all descendants of _Roles with the same ID attribute are
            // removed: the role node itself, or a personnel, station or department listed under
            // any role.
            lock (_SyncRoot) _Roles.Descendants().Where(p => p.Attribute("ID").Value.Equals(e.Member.Attribute("ID").Value)).Remove();
        }

        /// <summary>
        /// For each member, finds every cached node named after its MemberType whose ID matches, in
        /// _Members (the root included) and in _Roles. It then replaces each node's attributes and
        /// children with a fresh ToXElement. A personnel in two stations and in one role has three
        /// nodes, and all three are refreshed.
        /// </summary>
        private static void UpdateData(MemberCommon[] tmpMCS)
        {
            // One lock covers the whole batch, so readers never see the members of one event half
            // applied.
            lock (_SyncRoot)
            foreach (MemberCommon tmpMC in tmpMCS)
            {
                XElement tmpNewData = tmpMC.ToXElement();
                List<XElement> needUpdateData = new List<XElement>();
                needUpdateData.AddRange(from m in _Members.DescendantsAndSelf(tmpMC.Type.ToString()) where m.Attribute("ID").Value.Equals(tmpMC.ID.ToString()) select m);
                needUpdateData.AddRange(from m in _Roles.Descendants(tmpMC.Type.ToString()) where m.Attribute("ID").Value.Equals(tmpMC.ID.ToString()) select m);
                
                foreach (XElement m in needUpdateData)
                {
                    if (m != null)
                    {
                        // RemoveAll clears attributes as well as child nodes; the element name
                        // stays.
                        m.RemoveAll();
                        // tmpNewData's attributes and elements already have a parent, so
                        // XElement.Add copies them, and one fresh XML can be applied to several
                        // nodes.
                        m.Add(tmpNewData.Attributes(),
                                tmpNewData.Elements());
                    }
                }
            }
        }

        /// <summary>
        /// 组织机构数据
        /// </summary>
        public static XElement Members
        {
            get
            {
                // Returns a deep copy made by serialising and reparsing under the lock, so callers
                // may change it freely, at the cost of a full round trip on each call.
                lock (_SyncRoot) return XElement.Parse(_Members.ToString());
            }
        }
        /// <summary>
        /// 角色数据
        /// </summary>
        public static XElement Roles
        {
            get
            {
                // Same copy-on-read as Members, for the roles.
                lock (_SyncRoot) return XElement.Parse(_Roles.ToString());
            }
        }

        /// <summary>
        /// 转换用于部门、岗位或人员更新的事件参数
        /// </summary>
        public class MemberUpdateEventArgsParse
        {
            /// <summary>
            /// 把更新事件参数转换成对应操作的事件参数
            /// </summary>
            public static MemberUpdateEventArgsParseStructure Parse(UpdateEventArgs Args)
            {
                // Reads the positional arrays that each raising method builds and copies them into
                // the matching structure. Action values and member types without a case return
                // null. Each branch assumes the layout of its own raisers, for example at least
                // two entries in both arrays for Remove, SetPersonnel and SetSection.
                switch (Args.UpdateAction)
                {
                    case UpdateAction.Edit:
                        // Roles and any other types under Edit return null.
                        switch (Args.Member[0].Type)
                        {
                            case MemberType.Dept:
                                return new EditDept() { action = Action.EditDept, DeptOldData = Args.OldMember[0], Dept = (Dept)Args.Member[0] };
                            case MemberType.Personnel:
                                return new EditPersonnel() { action = Action.EditPersonnel, Personnel = (Personnel)Args.Member[0], PersonnelOldData = Args.OldMember[0] };
                            case MemberType.Station:
                                return new EditStation() { action = Action.EditStation, Station = (Station)Args.Member[0], StationOldData = Args.OldMember[0] };
                            default:
                                return null;
                        }
                    case UpdateAction.Freezed:
                        switch (Args.Member[0].Type)
                        {
                            case MemberType.Dept:
                                // IsFreed is the member's Frozen value after the change, so true
                                // means it is now frozen.
                                return new FreedDept() { action = Action.FreedDept, Dept = (Dept)Args.Member[0], IsFreed = Args.Member[0].Frozen };
                            case MemberType.Personnel:
                                return new FreedPersonnel() { action = Action.FreedPersonnel, Personnel = (Personnel)Args.Member[0], IsFreed = Args.Member[0].Frozen };
                            case MemberType.Station:
                                return new FreedStation() { action = Action.FreedStation, Station = (Station)Args.Member[0], IsFreed = Args.Member[0].Frozen };
                            default:
                                return null;
                        }
                    // Member holds three entries and OldMember two, as MoveDept builds them.
                    case UpdateAction.Move:
                        return new DeptMoveAction()
                        {
                            action = Action.MoveDept,
                            OldSourceParentDept = Args.OldMember[0],
                            OldTargetDept = Args.OldMember[1],
                            SourceDept = (Dept)Args.Member[0],
                            SourceParentDept = (Dept)Args.Member[1],
                            TargetDept = (Dept)Args.Member[2]
                        };
                    case UpdateAction.Remove:
                        {
                            PersonnelMove tmpMove = new PersonnelMove();
                            tmpMove.action = Action.PersonnelRemove;
                            // Stations after the personnel and target entries; for a pluralistic
                            // move this array is empty.
                            XElement[] tmpOldStations = new XElement[Args.OldMember.Length - 2];
                            Array.Copy(Args.OldMember, 2, tmpOldStations, 0, Args.OldMember.Length - 2);
                            Station[] tmpNewStations = new Station[Args.Member.Length - 2];
                            Array.Copy(Args.Member, 2, tmpNewStations, 0, Args.Member.Length - 2);
                            tmpMove.OldStations = tmpOldStations;
                            tmpMove.NewStations = tmpNewStations;
                            tmpMove.Personnel = (Personnel)Args.Member[0];
                            tmpMove.TargetStation = (Station)Args.Member[1];
                            // No station removed means the personnel kept its other stations.
                            if (tmpNewStations.Length == 0)
                            {
                                tmpMove.isPlurality = true;
                            }
                            else
                            {
                                tmpMove.isPlurality = false;
                            }
                            return tmpMove;
                        }
                    case UpdateAction.SetOrder:
                        // The type of the first ordered entry picks the structure: departments
                        // from SetDeptOrder, personnel from SetStationUserLevel, stations from
                        // SetDeptStationLevel.
                        if (Args.Member.Length < 2) return null;
                        switch (Args.Member[1].Type)
                        {
                            case MemberType.Dept:
                                {
                                    SetOrderByDept tmpOrder = new SetOrderByDept();
                                    tmpOrder.action = Action.SetOrderByDept;
                                    tmpOrder.Dept = (Dept)Args.Member[0];
                                    Dept[] tmpDepts = new Dept[Args.Member.Length - 1];
                                    // Array.Copy checks each element when copying into a narrower
                                    // array type, so every entry after index 0 must be a Dept.
                                    Array.Copy(Args.Member, 1, tmpDepts, 0, Args.Member.Length - 1);
                                    XElement[] tmpOldData = new XElement[Args.OldMember.Length - 1];
                                    Array.Copy(Args.OldMember, 1, tmpOldData, 0, Args.OldMember.Length - 1);
                                    tmpOrder.DeptOrder = tmpDepts;
                                    tmpOrder.DeptOrderOldData = tmpOldData;
                                    return tmpOrder;
                                }
                            case MemberType.Personnel:
                                {
                                    SetOrderByPersonnel tmpOrder = new SetOrderByPersonnel();
                                    tmpOrder.action = Action.SetOrderByPersonnel;
                                    tmpOrder.Station = (Station)Args.Member[0];
                                    Personnel[] tmpPersonnels = new Personnel[Args.Member.Length - 1];
                                    Array.Copy(Args.Member, 1, tmpPersonnels, 0, Args.Member.Length - 1);
                                    XElement[] tmpOldData = new XElement[Args.OldMember.Length - 1];
                                    Array.Copy(Args.OldMember, 1, tmpOldData, 0, Args.OldMember.Length - 1);
                                    tmpOrder.PersonnelOrder = tmpPersonnels;
                                    tmpOrder.PersonnelOrderOldData = tmpOldData;
                                    return tmpOrder;
                                }
                            case MemberType.Station:
                                {
                                    SetOrderByStation tmpOrder = new SetOrderByStation();
                                    tmpOrder.action = Action.SetOrderByStation;
                                    tmpOrder.Dept = (Dept)Args.Member[0];
                                    Station[] tmpStations = new Station[Args.Member.Length - 1];
                                    Array.Copy(Args.Member, 1, tmpStations, 0, Args.Member.Length - 1);
                                    XElement[] tmpOldData = new XElement[Args.OldMember.Length - 1];
                                    Array.Copy(Args.OldMember, 1, tmpOldData, 0, Args.OldMember.Length - 1);
                                    tmpOrder.StationOrder = tmpStations;
                                    tmpOrder.StationOrderOldData = tmpOldData;
                                    return tmpOrder;
                                }
                            default:
                                return null;
                        }
                    case UpdateAction.SetPersonnel:
                        {
                            SetPersonnelForStation tmpSet = new SetPersonnelForStation();
                            tmpSet.action = Action.SetPersonnelForStation;
                            // The station comes before the department in SetStationUser's layout,
                            // the reverse of SetSection below.
                            tmpSet.Dept = (Dept)Args.Member[1];
                            tmpSet.Station = (Station)Args.Member[0];
                            Personnel[] tmpPersonnels = new Personnel[Args.Member.Length - 2];
                            Array.Copy(Args.Member, 2, tmpPersonnels, 0, Args.Member.Length - 2);
                            XElement[] tmpOldData = new XElement[Args.OldMember.Length - 2];
                            Array.Copy(Args.OldMember, 2, tmpOldData, 0, Args.OldMember.Length - 2);
                            tmpSet.NewPersonnels = tmpPersonnels;
                            tmpSet.OldPersonnels = tmpOldData;
                            return tmpSet;
                        }
                    case UpdateAction.SetSection:
                        {
                            SetStationForPersonnel tmpSet = new SetStationForPersonnel();
                            tmpSet.action = Action.SetStationForPersonnel;
                            // Personnel first, then department, as SetStationLevel and
                            // SetUserStation build it.
                            tmpSet.Dept = (Dept)Args.Member[1];
                            tmpSet.Personnel = (Personnel)Args.Member[0];
                            Station[] tmpStations = new Station[Args.Member.Length - 2];
                            XElement[] tmpOldData = new XElement[Args.OldMember.Length - 2];
                            Array.Copy(Args.Member, 2, tmpStations, 0, Args.Member.Length - 2);
                            Array.Copy(Args.OldMember, 2, tmpOldData, 0, Args.OldMember.Length - 2);
                            tmpSet.NewStations = tmpStations;
                            tmpSet.OldStations = tmpOldData;
                            return tmpSet;
                        }
                }
                // Every UpdateAction value has its own case above, so only a value outside the
                // enum gets here.
                return null;
            }

            /// <summary>
            /// 更新操作
            /// </summary>
            public enum Action
            {
                /// <summary>
                /// 编辑部门
                /// </summary>
                EditDept,

                /// <summary>
                /// 编辑岗位
                /// </summary>
                EditStation,

                /// <summary>
                /// 编辑人员
                /// </summary>
                EditPersonnel,
                /// <summary>
                /// 部门冻结或解冻 参数：UpdateEventArgs 类型
                /// </summary>
                FreedDept,

                /// <summary>
                /// 岗位冻结或解冻 参数：UpdateEventArgs 类型
                /// </summary>
                FreedStation,

                /// <summary>
                /// 人员冻结或解冻 参数：UpdateEventArgs 类型
                /// </summary>
                FreedPersonnel,

                /// <summary>
                /// 部门移动到其他部门之下 参数：UpdateEventArgs 类型
                /// </summary>
                MoveDept,

                /// <summary>
                /// 重新定义部门的排序 参数:UpdateEventArgs 类型
                /// </summary>
                SetOrderByDept,

                /// <summary>
                /// 重新定义岗位的排序 参数:UpdateEventArgs 类型
                /// </summary>
                SetOrderByStation,

                /// <summary>
                /// 重新定义人员的排序 参数:UpdateEventArgs 类型
                /// </summary>
                SetOrderByPersonnel,

                /// <summary>
                /// 人员隶属于岗位的修改 参数：UpdateEventArgs 类型
                /// </summary>
                SetStationForPersonnel,

                /// <summary>
                /// 岗位中包含的人员的修改 参数：UpdateEventArgs 类型
                /// </summary>
                SetPersonnelForStation,

                /// <summary>
                /// 人员调动岗位 参数：UpdateEventArgs 类型
                /// </summary>
                PersonnelRemove,
            }
            /// <summary>
            /// Base of every result of Parse; action tells which subclass was returned, so a caller
            /// can switch on it before casting.
            /// </summary>
            public class MemberUpdateEventArgsParseStructure
            {
                /// <summary>
                /// 操作
                /// </summary>
                public Action action
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 编辑部门的事件参数  操作:EditDept
            /// </summary>
            public class EditDept : MemberUpdateEventArgsParseStructure
            {
                /// <summary>
                /// 部门更新前数据
                /// </summary>
                public XElement DeptOldData
                {
                    // Full XML of the department taken before the update, children included.
                    get;
                    set;
                }
                
                /// <summary>
                /// 部门更新后数据
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 编辑人员的事件参数  操作:EditPersonnel
            /// </summary>
            public class EditPersonnel : MemberUpdateEventArgsParseStructure
            {
                /// <summary>
                /// 人员更新前数据
                /// </summary>
                public XElement PersonnelOldData
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 人员更新后数据
                /// </summary>
                public Personnel Personnel
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 编辑岗位的事件参数  操作:EditStation
            /// </summary>
            public class EditStation : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 岗位更新前数据
                /// </summary>
                public XElement StationOldData
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 岗位更新后数据
                /// </summary>
                public Station Station
                {
                    get;
                    set;
                }
            }
            
            /// <summary>
            /// 部门冻结或解冻 事件参数
            /// </summary>
            public class FreedDept : MemberUpdateEventArgsParseStructure
            {
               /// <summary>
                /// 该部门
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }
                /// <summary>
                /// 冻结
                /// </summary>
                public bool IsFreed
                {
                    // State after the change, read from Frozen.
                    get;
                    set;
                }
            }
            
            /// <summary>
            /// 人员冻结或解冻 事件参数
            /// </summary>
            public class FreedPersonnel : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 人员
                /// </summary>
                public Personnel Personnel
                {
                    get;
                    set;
                }

                /// <summary>
                /// 冻结
                /// </summary>
                public bool IsFreed
                {
                    get;
                    set;
                }
            }
            
            /// <summary>
            /// 岗位冻结或解冻 参数：UpdateEventArgs 类型
            /// </summary>
            public class FreedStation : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 岗位
                /// </summary>
                public Station Station
                {
                    get;
                    set;
                }

                /// <summary>
                /// 冻结
                /// </summary>
                public bool IsFreed
                {
                    get;
                    set;
                }
            }

            /// <summary>
            /// 部门移动到其他部门之下 参数：UpdateEventArgs 类型
            /// </summary>
            public class DeptMoveAction : MemberUpdateEventArgsParseStructure
            {
                /// <summary>
                /// 移动前的目标部门数据
                /// </summary>
                public XElement OldTargetDept
                {
                    // Target department's XML taken before MoveTo, so it does not yet contain the
                    // moved department.
                    get;
                    set;
                }
                
                /// <summary>
                /// 移动前的源数据
                /// </summary>
                public XElement OldSourceParentDept
                {
                    // Source parent's XML taken before MoveTo, so it still contains the moved
                    // department.
                    get;
                    set;
                }

                /// <summary>
                /// 移动的部门
                /// </summary>
                public Dept SourceDept
                {
                    get;
                    set;
                }

                /// <summary>
                /// 目标部门
                /// </summary>
                public Dept TargetDept
                {
                    get;
                    set;
                }

                /// <summary>
                /// 原部门
                /// </summary>
                public Dept SourceParentDept
                {
                    get;
                    set;
                }
            }

            /// <summary>
            /// 人员调动岗位 参数：UpdateEventArgs 类型
            /// </summary>
            public class PersonnelMove : MemberUpdateEventArgsParseStructure
            {
                /// <summary>
                /// 人员
                /// </summary>
                public Personnel Personnel
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 目标岗位
                /// </summary>
                public Station TargetStation
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 原来数据
                /// </summary>
                public XElement[] OldStations
                {
                    // Full XML of every station the personnel had before a non-pluralistic move;
                    // empty for a pluralistic move.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新完成后数据
                /// </summary>
                public Station[] NewStations
                {
                    // Only the stations the personnel was removed from, not the stations it holds
                    // afterwards.
                    get;
                    set;
                }

                /// <summary>
                /// 是否属于多个岗位
                /// </summary>
                public bool isPlurality
                {
                    // True when NewStations is empty.
                    get;
                    set;
                }
            }

            /// <summary>
            /// 重新定义部门的排序 参数:UpdateEventArgs 类型
            /// </summary>
            public class SetOrderByDept : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 部门的父部门
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }

                /// <summary>
                /// 更新前数据
                /// </summary>
                public XElement[] DeptOrderOldData
                {
                    // XML of each child department taken just before its SetOrder, in the order of
                    // the list.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新后顺序
                /// </summary>
                public Dept[] DeptOrder
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 重新定义岗位的排序 参数:UpdateEventArgs 类型
            /// </summary>
            public class SetOrderByStation : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 岗位的父部门
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新前数据
                /// </summary>
                public XElement[] StationOrderOldData
                {
                    // XML of each station taken just before its SetOrder, in the order of the
                    // list.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新后顺序
                /// </summary>
                public Station[] StationOrder
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 重新定义人员的排序 参数:UpdateEventArgs 类型
            /// </summary>
            public class SetOrderByPersonnel : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 人员所在的岗位
                /// </summary>
                public Station Station
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新前数据
                /// </summary>
                public XElement[] PersonnelOrderOldData
                {
                    // Empty for events from SetStationUserLevel, whose OldMember holds only the
                    // station.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新后顺序
                /// </summary>
                public Personnel[] PersonnelOrder
                {
                    get;
                    set;
                }
            }
            /// <summary>
            /// 人员隶属于岗位的修改 参数：UpdateEventArgs 类型
            /// </summary>
            public class SetStationForPersonnel : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 目标部门
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 选定的人员
                /// </summary>
                public Personnel Personnel
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新前的隶属于目标部门的岗位
                /// </summary>
                public XElement[] OldStations
                {
                    // Filled from every station the personnel had before the change, whatever its
                    // department.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新后的隶属于目标部门的岗位
                /// </summary>
                public Station[] NewStations
                {
                    // Every station the personnel has after the change, whatever its department.
                    get;
                    set;
                }
            }
            /// <summary>
            /// 岗位中包含的人员的修改 参数：UpdateEventArgs 类型
            /// </summary>
            public class SetPersonnelForStation : MemberUpdateEventArgsParseStructure
            {
                
                /// <summary>
                /// 目标部门
                /// </summary>
                public Dept Dept
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 岗位
                /// </summary>
                public Station Station
                {
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新前的人员
                /// </summary>
                public XElement[] OldPersonnels
                {
                    // XML of each personnel the station had before the change, including those
                    // then removed.
                    get;
                    set;
                }
                
                /// <summary>
                /// 更新后的人员
                /// </summary>
                public Personnel[] NewPersonnels
                {
                    // Every personnel the station has after the change, in GetPersonnels order.
                    get;
                    set;
                }
            }
        }
    }
}
