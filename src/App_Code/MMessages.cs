/*
 * Stores, queries and deletes system notices kept in the Basic_Message table through a LINQ to SQL
 * data context, and wraps each row in the nested Message class. Each public method opens its own
 * data context and disposes it before returning, so no connection or tracked entity is shared
 * between calls. Inserts and deletes raise the static OnInsert and OnDelete events after
 * SubmitChanges succeeds; InsertBatchMessage raises neither. A static constructor hooks the member
 * directory's delete event, so removed personnel have their notices found with FindMessages and
 * removed with DeleteMessage. User names are read from the Personnel elements of
 * JALSALIA.Extensions.Member.Members, matched by their ID attribute.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Basic_Messages
{
    /// <summary>
    /// 用于存放系统通知的操作方法
    /// </summary>
    public partial class Messages
    {
        #region 静态函数

        #region Static Methods

        static Messages()
        {
            // Runs once, before the first access to any static member of Messages, so the
            // member-delete cleanup is in place only from then on and stays attached for the life
            // of the application domain.
            JALSALIA.Extensions.Member.OnDelete += Member_OnDelete;
        }

        /// <summary>
        /// Member_OnDelete
        /// </summary>
        /// <param name="sender">触发删除事件的对象</param>
        /// <param name="e">delete事件参数</param>
        private static void Member_OnDelete(object sender, JALSALIA.Extensions.Member.DeleteEventArgs e)
        {
            // Collects the ID of every Personnel element in the deleted subtree, including the
            // deleted element itself when it is Personnel.
            var delGuid = e.Member.DescendantsAndSelf(JALSALIA.Members.MemberType.Personnel.ToString()).
                Select(p => p.Attribute("ID").Value).
                ToArray();

            var members = JALSALIA.Extensions.Member.Members;
            // IDs that still appear in the current member tree are treated as not deleted, and
            // their notices are kept. Example: if the subtree holds A and B and B is still found
            // in Members, only A's notices are removed.
            var notDel = (from m in members.Descendants(JALSALIA.Members.MemberType.Personnel.ToString())
                          where delGuid.Contains(m.Attribute("ID").Value)
                          select m.Attribute("ID").Value).ToArray();

            // Except also drops duplicate IDs, so each user is cleaned up once.
            delGuid = delGuid.Except(notDel).ToArray();

            foreach (var tmpid in delGuid)
            {
                // Only UserID is given, so FindMessages filters on that user alone. new Guid
                // throws FormatException if an ID attribute is not GUID text. Each user's notices
                // are deleted in a separate context, and OnDelete is raised once per row.
                DeleteMessage(FindMessages(null, null, null,
                    new Guid(tmpid), null, null, null));
            }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// Messages itself cannot be created from outside; everything it offers here is static.
        /// </summary>
        private Messages()
        {
        }

        #endregion

        #region 公共类

        #region FindMessages(Guid ID)/GetMessage

        /// <summary>
        /// 返回一个系统通知对象
        /// </summary>
        /// <param name="ID">系统通知唯一标识(ID)</param>
        /// <returns>Message</returns>
        public static Message GetMessage(Guid ID)
        {
            // Returns null rather than throwing when no row has this ID; the row is copied into a
            // Message before the context is disposed.
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                Basic_Message message = bmdcdc.Basic_Message.Where(m => m.ID.Equals(ID)).FirstOrDefault();
                if (message == null)
                {
                    return null;
                }
                else
                {
                    return new Message(message);
                }
            }
        }

        #endregion

        #region GetUserValidMessages(Guid UserID,string Title,string Code,strint Type)/GetUserValidMessages
        /// <summary>
        /// GetUserValidMessages
        /// </summary>
        /// <param name="UserID">UserID</param>
        /// <param name="Title">Title</param>
        /// <param name="Code">Code</param>
        /// <param name="Type">Type</param>
        /// <returns>通知返回列表</returns>
        public static Message[] GetUserValidMessages(Guid UserID, string Title, string Code, string Type)
        {
            // Skip and Take of 0 mean no paging, because the worker applies each one only when it
            // is positive.
            return GetUserValidMessages(UserID, Title, Code, Type, 0, 0);
        }
        /// <summary>
        /// GetUserValidMessages
        /// </summary>
        /// <param name="UserID">UserID</param>
        /// <param name="Title">Title</param>
        /// <param name="Code">Code</param>
        /// <param name="Type">Type</param>
        /// <param name="Skip">Skip</param>
        /// <param name="Take">Take</param>
        /// <returns>通知返回列表</returns>
        public static Message[] GetUserValidMessages(Guid UserID, string Title, string Code, string Type, int Skip, int Take)
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // A notice counts as valid when ValidTime <= now < DisabledTime, so a notice whose
                // DisabledTime equals now is already excluded. A Message built with the
                // parameterless constructor is valid from its creation until DateTime.MaxValue.
                var qu = bmdcdc.Basic_Message.Where(m => m.ValidTime <= System.DateTime.Now &&
                    System.DateTime.Now < m.DisabledTime && m.UserID.Equals(UserID));
                // Title and Code must match exactly here, unlike in FindMessages, where they match
                // as substrings.
                if (!string.IsNullOrEmpty(Title))
                {
                    qu = qu.Where(m => m.Title.Equals(Title));
                }
                if (!string.IsNullOrEmpty(Code))
                {
                    qu = qu.Where(m => m.Code.Equals(Code));
                }
                // Unlike Title and Code, Type matches as a substring: the filter "sys" also
                // selects a notice of type "system".
                if (!string.IsNullOrEmpty(Type))
                {
                    qu = qu.Where(m => m.Type.Contains(Type));
                }
                // Skip is applied before Take, so Skip 20 with Take 10 yields at most the 21st to
                // 30th rows of the filtered query; a negative value is ignored like 0.
                if (Skip > 0)
                    qu = qu.Skip(Skip);
                if (Take > 0)
                    qu = qu.Take(Take);

                // The query runs here, while the context is still open; each row is copied into a
                // Message, so callers never hold live entities.
                var messages = new List<Message>();
                foreach (Basic_Message bMessage in qu)
                {
                    messages.Add(new Message(bMessage));
                }
                return messages.ToArray();
            }
        }

        #endregion

        #region GetMessages(string Title,string Code,string Type,Guid UserID,string UserName,string Caption,string Content)/FindMessages
        /// <summary>
        /// GetMessages
        /// </summary>
        /// <param name="Title">Title</param>
        /// <param name="Code">Code</param>
        /// <param name="Type">Type</param>
        /// <param name="UserID">UserID</param>
        /// <param name="UserName">UserName</param>
        /// <param name="Caption">Caption</param>
        /// <param name="Content">Content</param>
        /// <returns>通知返回列表</returns>
        public static Message[] FindMessages(string Title, string Code, string Type, Guid UserID, string UserName, string Caption, string Content)
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // Starts from the whole table; each non-empty argument below narrows it with an
                // AND condition, so passing nulls and Share.ID.Empty returns every notice. No
                // validity-time check is made.
                var qu = bmdcdc.Basic_Message.Select(m => m);
                if (!string.IsNullOrEmpty(Title))
                {
                    // All the text filters in this method match as substrings.
                    qu = qu.Where(m => m.Title.Contains(Title));
                }
                if (!string.IsNullOrEmpty(Code))
                {
                    qu = qu.Where(m => m.Code.Contains(Code));
                }
                if (!string.IsNullOrEmpty(Type))
                {
                    qu = qu.Where(m => m.Type.Contains(Type));
                }
                // UserID is the only exact match here, and Member_OnDelete relies on this filter
                // alone.
                if (!UserID.Equals(Share.ID.Empty))
                {
                    qu = qu.Where(m => m.UserID.Equals(UserID));
                }
                if (!string.IsNullOrEmpty(UserName))
                {
                    qu = qu.Where(m => m.UserName.Contains(UserName));
                }
                if (!string.IsNullOrEmpty(Caption))
                {
                    qu = qu.Where(m => m.Caption.Contains(Caption));
                }
                if (!string.IsNullOrEmpty(Content))
                {
                    qu = qu.Where(m => m.Content.Contains(Content));
                }

                var messages = new List<Message>();
                foreach (Basic_Message bMessage in qu)
                {
                    messages.Add(new Message(bMessage));
                }
                return messages.ToArray();
            }
        }

        #endregion

        #region GetMessageTitle
        /// <summary>
        /// 获取用户通知的标题
        /// </summary>
        /// <returns>通知标题列表</returns>
        public static string[] GetMessageTitle()
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // Blank or whitespace-only titles are excluded. ToArray brings the titles into
                // memory first, so Distinct then removes duplicates with the case-sensitive
                // ordinal string comparison, and "News" and "news" are both kept.
                var di = bmdcdc.Basic_Message.Where(m => m.Title.Trim() != string.Empty).Select(m => m.Title).ToArray().Distinct();
                return di.ToArray();
            }
        }

        #endregion

        #region Insert
        /// <summary>
        /// 添加一系统通知信息（服务器通知）
        /// </summary>
        /// <param name="message">系统通知信息</param>
        public static void InsertMessage(Message message)
        {
            // A Message that already has an ID is refused; only a new Message, or one whose ID was
            // reset by DeleteMessage, can be inserted.
            if (!message.ID.Equals(Share.ID.Empty))
            {
                throw new NotImplementedException();
            }
            else
            {
                using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
                {
                    // A null Title, Code, Caption or UserName throws NullReferenceException rather
                    // than these messages. UserName is normally filled in by the UserID setter, so
                    // an unknown UserID fails here as an invalid user.
                    if (message.Title.Trim().Length == 0)
                    {
                        throw new Exception(" Title 不能为空！");
                    }
                    if (message.Code.Trim().Length == 0)
                    {
                        throw new Exception(" Code 不能为空！");
                    }
                    if (message.Caption.Trim().Length == 0)
                    {
                        throw new Exception(" Caption 不能为空！");
                    }
                    if (message.UserName.Trim().Length == 0)
                    {
                        throw new Exception("无效的用户！");
                    }
                    // Code, Title, Type, URL and UserName are trimmed, while Caption and Content
                    // are stored as given; a null Type or URL also throws here.
                    Basic_Message bMessage = new Basic_Message();
                    // The database ID is always generated here and never taken from the caller.
                    bMessage.ID = Share.ID.NewID();
                    bMessage.Caption = message.Caption;
                    bMessage.Code = message.Code.Trim();
                    bMessage.Content = message.Content;
                    bMessage.DisabledTime = message.DisabledTime;
                    bMessage.Title = message.Title.Trim();
                    bMessage.Type = message.Type.Trim();
                    bMessage.URL = message.URL.Trim();
                    bMessage.UserID = message.UserID;
                    bMessage.UserName = message.UserName.Trim();
                    bMessage.ValidTime = message.ValidTime;
                    bmdcdc.Basic_Message.InsertOnSubmit(bMessage);
                    bmdcdc.SubmitChanges();
                    // The new ID is written back and OnInsert is raised only after SubmitChanges
                    // succeeds, so a failed insert leaves the Message with an empty ID and raises
                    // no event.
                    message.ID = bMessage.ID;
                    OnInsertEventHandler(new InsertEventArgs(message));
                }
            }
        }

        /// <summary>
        /// 批量产生用户消息【依据数据模板】
        /// </summary>
        /// <param name="userID">接收消息的用户</param>
        /// <param name="templateMessage">消息模板</param>
        public static void InsertBatchMessage(Guid[] userID, Message templateMessage)
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // The template's UserName must be non-empty even though each row takes its name
                // from the recipient lookup below, so the template's UserID must itself resolve to
                // a person.
                if (templateMessage.Title.Trim().Length == 0)
                {
                    throw new Exception(" Title 不能为空！");
                }
                if (templateMessage.Code.Trim().Length == 0)
                {
                    throw new Exception(" Code 不能为空！");
                }
                if (templateMessage.Caption.Trim().Length == 0)
                {
                    throw new Exception(" Caption 不能为空！");
                }
                if (templateMessage.UserName.Trim().Length == 0)
                {
                    throw new Exception("无效的用户！");
                }
                // The member tree is read once into an array and reused for every recipient.
                XElement[] mels = JALSALIA.Extensions.Member.Members.Descendants(JALSALIA.Members.MemberType.Personnel.ToString()).ToArray();
                foreach (Guid tmpID in userID)
                {
                    // Matches by comparing the ID attribute with Guid.ToString(), which gives
                    // lowercase hyphenated text, so the attribute must be in that same form to
                    // match.
                    var qu = from l in mels
                             where l.Attribute("ID").Value == tmpID.ToString()
                             select l.Attribute("Name").Value;
                    string n = qu.FirstOrDefault();
                    // Recipients that are not found, or that have an empty Name attribute, are
                    // skipped without error; a GUID listed twice gets two notices.
                    if (!string.IsNullOrEmpty(n))
                    {
                        Basic_Message bMessage = new Basic_Message();
                        bMessage.ID = Share.ID.NewID();
                        bMessage.Caption = templateMessage.Caption;
                        bMessage.Code = templateMessage.Code.Trim();
                        bMessage.Content = templateMessage.Content;
                        bMessage.DisabledTime = templateMessage.DisabledTime;
                        bMessage.Title = templateMessage.Title.Trim();
                        bMessage.Type = templateMessage.Type.Trim();
                        bMessage.URL = templateMessage.URL.Trim();
                        bMessage.ValidTime = templateMessage.ValidTime;
                        bMessage.UserID = tmpID;
                        bMessage.UserName = n;
                        bmdcdc.Basic_Message.InsertOnSubmit(bMessage);
                    }
                }
                // All rows are submitted together at the end and no OnInsert event is raised for
                // them; an empty recipient list inserts nothing.
                bmdcdc.SubmitChanges();
            }
        }

        #endregion

        #region Delete
        /// <summary>
        /// 删除一条系统通知
        /// </summary>
        /// <param name="message">系统通知</param>
        public static void DeleteMessage(Message message)
        {
            // A Message without an ID is refused.
            if (message.ID.Equals(Share.ID.Empty))
            {
                throw new NotImplementedException();
            }
            DeleteMessage(new Guid[] { message.ID });
            // The ID is reset afterwards, so the same object can be passed to InsertMessage again
            // to recreate the notice.
            message.ID = Share.ID.Empty;
        }

        /// <summary>
        /// 删除通知信息
        /// </summary>
        /// <param name="ID">系统通知唯一标识(ID)</param>
        public static void DeleteMessage(Guid ID)
        {
            // Wraps the single ID so every delete goes through the one batch method below and its
            // event raising.
            DeleteMessage(new Guid[] { ID });
        }

        /// <summary>
        /// 批量删除用户通知
        /// </summary>
        /// <param name="message">通知集合</param>
        public static void DeleteMessage(Message[] message)
        {
            // Every Message gets its ID reset, including those whose rows were not found; unlike
            // the single-Message overload, a Message with an empty ID is not refused.
            DeleteMessage(message.Select(m => m.ID).ToArray());
            foreach (Message m in message)
            {
                m.ID = Share.ID.Empty;
            }
        }

        /// <summary>
        /// 批量删除用户通知
        /// </summary>
        /// <param name="ID">通知集合</param>
        public static void DeleteMessage(Guid[] ID)
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // ID.Contains becomes a set-membership test in the query; IDs with no matching row
                // are ignored.
                var qu = bmdcdc.Basic_Message.Where(m => ID.Contains(m.ID));
                // The rows are read into an array before deletion, so their data can still be
                // passed to OnDelete after they are gone.
                var messages = qu.ToArray();
                bmdcdc.Basic_Message.DeleteAllOnSubmit(qu);
                bmdcdc.SubmitChanges();
                // One OnDelete is raised per removed row after the commit, so handlers receive a
                // Message rebuilt from the deleted data.
                foreach (Basic_Message m in messages)
                {
                    OnDeleteEventHandler(new DeleteEventArgs(new Message(m)));
                }
            }
        }

        #endregion

        #region GetMessageTitleCount(strigng title)/GetMessageTitleCount
        /// <summary>
        /// GetMessageTitle
        /// </summary>
        /// <returns>通知【 Title 】数量查询</returns>
        public static Dictionary<string, int> GetMessageTitleCount()
        {
            // Guid.Empty and an empty title mean no filter, which gives counts for every title
            // across all users.
            return _GetMessageTitleCount(Guid.Empty, string.Empty);
        }
        /// <summary>
        /// GetMessageTitleCount
        /// </summary>
        /// <param name="UserID">指定用户</param>
        /// <returns>通知【 Title 】数量查询</returns>
        public static Dictionary<string, int> GetMessageTitleCount(Guid UserID)
        {
            return _GetMessageTitleCount(UserID, string.Empty);
        }
        /// <summary>
        /// GetMessageTitle
        /// </summary>
        /// <param name="title">通知参数</param>
        /// <returns>通知参数的数量</returns>
        public static int GetMessageTitleCount(string title)
        {
            // Returns 0 when no notice has the title. With an empty title no filter is applied:
            // the whole table is grouped and the entry for the empty title, if present, is
            // returned.
            Dictionary<string, int> dic = _GetMessageTitleCount(Guid.Empty, title);
            if (dic.ContainsKey(title))
            {
                return dic[title];
            }
            return 0;
        }
        /// <summary>
        /// GetMessageTitle
        /// </summary>
        /// <param name="title">通知参数</param>
        /// <param name="UserID">用户</param>
        /// <returns>通知参数的数量</returns>
        public static int GetMessageTitleCount(Guid UserID, string title)
        {
            // Same lookup as above, limited to one user unless UserID is Guid.Empty.
            Dictionary<string, int> dic = _GetMessageTitleCount(UserID, title);
            if (dic.ContainsKey(title))
            {
                return dic[title];
            }
            return 0;
        }
        /// <summary>
        /// _GetMessageTitleCount
        /// </summary>
        /// <param name="UserID">UserID</param>
        /// <param name="title">title</param>
        /// <returns>dic</returns>
        private static Dictionary<string, int> _GetMessageTitleCount(Guid UserID, string title)
        {
            using (Basic_MessagesDataClassesDataContext bmdcdc = new Basic_MessagesDataClassesDataContext())
            {
                // Guid.Empty is the all-users value here, whereas FindMessages compares against
                // Share.ID.Empty.
                var qu = bmdcdc.Basic_Message.AsQueryable();
                if (!Guid.Empty.Equals(UserID))
                {
                    qu = qu.Where(m => m.UserID.Equals(UserID));
                }
                if (!string.IsNullOrEmpty(title))
                {
                    qu = qu.Where(m => m.Title.Equals(title));
                }
                // The query groups by title, then the groups become a dictionary keyed by title.
                // Example: titles A, A, B give {A: 2, B: 1}.
                var r = qu.GroupBy(m => m.Title).
                    Select(t => new { Title = t.Key, Count = t.Count() }).
                    ToDictionary(m => m.Title, m => m.Count);
                return r;
            }
        }
        #endregion
        #endregion

        #region 公共事件

        #region OnDelete 事件

        /// <summary>
        /// 删除通知时引发的事件委托
        /// </summary>
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
        /// <summary>
        /// 删除通知的事件处理
        /// </summary>
        public static event DeleteEventHandler OnDelete;
        /// <summary>
        /// 触发 Delete 事件
        /// </summary>
        /// <param name="e">传递通知事件的参数</param>
        public static void OnDeleteEventHandler(DeleteEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed. The sender is the
            // Type object for JALSALIA.ProgramLibrary.Instance, not a Messages instance.
            if (OnDelete != null)
                OnDelete(typeof(JALSALIA.ProgramLibrary.Instance), e);

        }

        #endregion

        #region OnInsert 事件

        /// <summary>
        /// 插入通知时引发的事件委托
        /// </summary>
        public delegate void InsertEventHandler(object sender, InsertEventArgs e);
        /// <summary>
        /// 插入通知的事件处理
        /// </summary>
        public static event InsertEventHandler OnInsert;


        /// <summary>
        /// 触发 Insert 事件
        /// </summary>
        /// <param name="e">传递通知事件的参数</param>
        public static void OnInsertEventHandler(InsertEventArgs e)
        {
            // Called by InsertMessage after a successful insert, with the same sender convention
            // as OnDelete.
            if (OnInsert != null)
                OnInsert(typeof(JALSALIA.ProgramLibrary.Instance), e);
        }

        #endregion

        #endregion

        #region 公共类

        #region Message
        /// <summary>
        /// 定义系统通知信息的类
        /// </summary>
        public class Message
        {
            #region 私有变量

            /// <summary>
            /// Backing fields for the properties below; _UserName is also written by the UserID
            /// setter.
            /// </summary>
            private Guid _UserID;
            private string _Caption;
            private string _Code;
            private string _Content;
            private DateTime _DisabledTime;
            private Guid _ID;
            private string _Title;
            private string _Type;
            private string _URL;
            private string _UserName;
            private DateTime _ValidTime;

            #endregion

            #region 构造函数
            /// <summary>
            /// 构造函数
            /// </summary>
            public Message()
                : this(new Basic_Message())
            {
                // Runs after the chained constructor has copied an empty row. It then sets the
                // defaults: no ID, so InsertMessage accepts the object, and a validity window from
                // now until DateTime.MaxValue.
                this.ID = Share.ID.Empty;
                this.DisabledTime = System.DateTime.MaxValue;
                this.ValidTime = System.DateTime.Now;
            }

            public Message(Basic_Message BMessage)
            {
                // Null strings from the row become string.Empty, so callers can Trim and compare
                // them without null checks.
                Caption = string.IsNullOrEmpty(BMessage.Caption) ? string.Empty : BMessage.Caption;
                Code = string.IsNullOrEmpty(BMessage.Code) ? string.Empty : BMessage.Code;
                Content = string.IsNullOrEmpty(BMessage.Content) ? string.Empty : BMessage.Content;
                DisabledTime = BMessage.DisabledTime;
                ID = BMessage.ID;
                Title = string.IsNullOrEmpty(BMessage.Title) ? string.Empty : BMessage.Title;
                Type = string.IsNullOrEmpty(BMessage.Type) ? string.Empty : BMessage.Type;
                URL = string.IsNullOrEmpty(BMessage.URL) ? string.Empty : BMessage.URL;
                // Setting UserID looks the user name up in the member tree; the next line then
                // overwrites it with the stored name. A row therefore keeps the name it was saved
                // with, even if the member was renamed or removed, and swapping these two lines
                // would change that.
                UserID = BMessage.UserID;
                UserName = string.IsNullOrEmpty(BMessage.UserName) ? string.Empty : BMessage.UserName;
                ValidTime = BMessage.ValidTime;
            }

            #endregion

            #region 属性

            public string Caption
            {
                get { return this._Caption; }
                set { this._Caption = value; }
            }

            public string Code
            {
                get { return this._Code; }
                set { this._Code = value; }
            }

            /// <summary>
            /// Content
            /// </summary>
            public string Content
            {
                get { return this._Content; }
                set { this._Content = value; }
            }

            /// <summary>
            /// DisabledTime
            /// </summary>
            public DateTime DisabledTime
            {
                get { return this._DisabledTime; }
                set { this._DisabledTime = value; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public Guid ID
            {
                get { return this._ID; }
                // Only code in this assembly can change ID, as the insert and delete methods do.
                internal set { this._ID = value; }
            }

            /// <summary>
            /// Title
            /// </summary>
            public string Title
            {
                get { return this._Title; }
                set { this._Title = value; }
            }

            /// <summary>
            /// Type
            /// </summary>
            public string Type
            {
                get { return this._Type; }
                set { this._Type = value; }
            }

            /// <summary>
            /// URL
            /// </summary>
            public string URL
            {
                get { return this._URL; }
                set { this._URL = value; }
            }

            /// <summary>
            /// UserID
            /// </summary>
            public Guid UserID
            {
                get
                {
                    return this._UserID;
                }
                set
                {
                    // Each assignment scans all Personnel elements and replaces UserName with the
                    // matching Name attribute, or with string.Empty when no element has this ID;
                    // the comparison uses the lowercase hyphenated Guid.ToString() text.
                    _UserID = value;
                    var qu = (from m in JALSALIA.Extensions.Member.Members.Descendants(JALSALIA.Members.MemberType.Personnel.ToString())
                              where m.Attribute("ID").Value.Equals(_UserID.ToString())
                              select m).FirstOrDefault();

                    if (qu == null)
                    {
                        this._UserName = string.Empty;
                    }
                    else
                    {
                        this._UserName = qu.Attribute("Name").Value;
                    }
                }
            }

            public string UserName
            {
                get { return this._UserName; }
                // Callers cannot set UserName directly; it comes from UserID or from a stored row.
                private set { this._UserName = value; }
            }

            /// <summary>
            /// ValidTime
            /// </summary>
            public DateTime ValidTime
            {
                get { return this._ValidTime; }
                set { this._ValidTime = value; }
            }
            #endregion
        }

        #endregion

        #region DeleteEventArgs
        /// <summary>
        /// 定义通知删除时触发的事件
        /// </summary>
        public class DeleteEventArgs : EventArgs
        {
            private Message _Message;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="message">通知对象</param>
            public DeleteEventArgs(Message message)
            {
                // For deletes this Message is rebuilt from the removed row, not the caller's
                // object.
                this.Message = message;
            }
            /// <summary>
            /// 通知对象
            /// </summary>
            public Message Message
            {
                get { return this._Message; }
                private set { this._Message = value; }
            }
        }

        #endregion

        #region InsertEventArgs
        /// <summary>
        /// 定义实例化通知时触发的事件
        /// </summary>
        public class InsertEventArgs : EventArgs
        {
            private Message _Message;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="message">通知对象</param>
            public InsertEventArgs(Message message)
            {
                // InsertMessage passes the caller's own Message, whose ID has already been set.
                this.Message = message;
            }

            /// <summary>
            /// 通知对象
            /// </summary>
            public Message Message
            {
                get { return this._Message; }
                private set { this._Message = value; }
            }
        }

        #endregion

        #endregion
    }
}
