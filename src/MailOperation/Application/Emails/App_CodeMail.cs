/*
 * Stores and sends mail for members. SendInternetMail delivers through a member's own SMTP
 * settings, while SendInnerMail and the SaveMail* methods write drafts, sent items and received
 * mail into LINQ to SQL tables and copy attachment files into per-mail folders. An inner send runs
 * SendInnerMail → SaveMailReceive (path overload) → GetMailTempDirectory → SaveMailReceive (core)
 * → AccessoryHandler and SendMailMessage. The first recipient's call inserts the mail, and later
 * calls reuse the ID it was given. Mailbox quotas sum stored sizes in SQL and compare them with a
 * per-member or session-cached default limit. Much of the code reads HttpContext.Current
 * (Session["MemID"], MapPath, REMOTE_ADDR), so it expects to run inside a web request with session
 * state.
 */
namespace Applications.EMail {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Data;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Net.Mime;

    using JALSALIA.EventLog;
    using JALSALIA.Members;
    using JALSALIA.Common;
    using ID = Share.ID;

    using JALSALIA.Extensions;


    /// <summary>
    /// 邮件
    /// </summary>
    public class Mail {

        /// <summary>
        /// 发送外部邮件
        /// </summary>
        /// <param name="eEmailVar">邮件地址</param>
        /// <param name="eNote">正文</param>
        /// <param name="eTitle">标题</param>
        /// <param name="eExigence">紧急程度</param>
        /// <param name="ePath">附件路径</param>
        public static string SendInternetMail(Guid sendMan, string eEmailVar, string eNote, string eTitle, int eExigence, string ePath) {
            // Returns an empty string when the mail was handed to the SMTP server, and a
            // user-facing message in every other case.
            string resultMessage = "";

            using (App_MailDataClassesDataContext db = new App_MailDataClassesDataContext()) {

                // SingleOrDefault returns null when the member has no valid server row, which
                // leads to the last error message below. It throws if the member has more than one
                // valid row.
                App_Mail_Server svr = db.App_Mail_Server.SingleOrDefault(row => row.IsValid == true && row.MemberID == sendMan);

                bool isValid = false;

                if (svr != null) {

                    SmtpClient smtp = new SmtpClient();
                    MailMessage message = new MailMessage();

                    smtp.Host = svr.SMTPServer;

                    string[] MailAddressVar = eEmailVar.Split(';');

                    foreach (string ema in MailAddressVar) {
                        if (!string.IsNullOrEmpty(ema)) {
                            if (IsEmailValid(ema)) {
                                message.To.Add(new MailAddress(ema));
                                isValid = true;
                            }
                        }
                    }

                    if (isValid) {

                        // ePath is resolved by Share.IO.GetAbsolutePath. Each file directly inside
                        // that folder becomes an attachment; subfolders, including Image, are not
                        // attached.
                        string accessoryPath = Share.IO.GetAbsolutePath(ePath);

                        //处理附件
                        DirectoryInfo di = new DirectoryInfo(accessoryPath);
                        if (di.Exists) {
                            FileInfo[] files = di.GetFiles();
                            foreach (FileInfo fi in files) {
                                message.Attachments.Add(new Attachment(fi.FullName));
                            }
                        }

                        //处理图片
                        accessoryPath = Path.Combine(accessoryPath, "Image");
                        di = new DirectoryInfo(accessoryPath);

                        if (di.Exists) {
                            FileInfo[] files = di.GetFiles();

                            // Inline images are found by the HTML-encoded text ePath + "image/" +
                            // file name in the body. Each match gets a fresh Content-ID, every
                            // occurrence of that text becomes "cid:" plus the ID, and the file
                            // goes along as a Base64 linked resource of the HTML alternate view.
                            string identifer = System.Web.HttpContext.Current.Server.HtmlEncode(ePath + "image/");

                            List<LinkedResource> images = new List<LinkedResource>();

                            foreach (FileInfo fi in files) {

                                // IndexOf > 0 only counts a match that starts after the first
                                // character of the body. Files in Image that the body never
                                // references are left out.
                                if (eNote.IndexOf(identifer + fi.Name) > 0) {
                                    LinkedResource lrImage = new LinkedResource(fi.FullName);
                                    lrImage.ContentId = Guid.NewGuid().ToString();
                                    lrImage.TransferEncoding = TransferEncoding.Base64;
                                    images.Add(lrImage);

                                    eNote = eNote.Replace(identifer + fi.Name, "cid:" + lrImage.ContentId);
                                }
                            }

                            // The alternate view is only built when the Image folder exists;
                            // otherwise the body goes out as plain HTML with no linked resources.
                            AlternateView avHtml = AlternateView.CreateAlternateViewFromString(eNote, new ContentType("text/html"));
                            images.ForEach(avHtml.LinkedResources.Add);
                            message.AlternateViews.Add(avHtml);

                        }

                        // Body also carries the cid-rewritten HTML, so a client that ignores the
                        // alternate view still gets the same markup.
                        message.Body = eNote;
                        message.IsBodyHtml = true;
                        message.From = new MailAddress(svr.MailAddress);
                        message.Subject = eTitle;

                        // Urgency codes map as 5 → Low and 3 → Normal; any other value, such as 1
                        // or 0, gives High.
                        switch (eExigence) {
                            case 5:
                                message.Priority = System.Net.Mail.MailPriority.Low;
                                break;
                            case 3:
                                message.Priority = System.Net.Mail.MailPriority.Normal;
                                break;
                            default:
                                message.Priority = System.Net.Mail.MailPriority.High;
                                break;
                        }

                        // Credentials come from the same server row as Host and From.
                        smtp.Credentials = new NetworkCredential(svr.UserName, svr.Password);

                        // Only a failure of Send itself is caught and turned into a message.
                        try {
                            smtp.Send(message);
                            resultMessage = "";
                        } catch (Exception ex) {
                            resultMessage = "外部邮件发送失败! " + ex.Message;
                        }
                    } else {
                        resultMessage = "邮件地址不正确，不能发送邮件！";
                    }
                } else {
                    resultMessage = "你没有设置外部邮件地址，不能发送外部邮件！";
                }
            }

            return resultMessage;
        }

        public static bool SendInnerMail(Guid[] inceptList, Guid sendMemID, string sendMemberName, string title, string content, string filePath, string imgPath, ref Guid[] success, ref Guid[] failed) {

            // Delivers one message to every id in inceptList through a single shared
            // App_Mail_Receive object. Returns true only when every recipient had room, and
            // reports recipients with room in success and the rest in failed.
            List<Guid> unSuccessed = new List<Guid>();
            List<Guid> Successed = new List<Guid>();

            App_Mail_Receive receive = new App_Mail_Receive();
            // ID.Empty marks the record as not yet stored. SaveMailReceive inserts it for the
            // first recipient and assigns a real ID; later calls see that ID and only update quota
            // flags.
            receive.ID = ID.Empty;

            foreach (Guid sL in inceptList) {
                // Builds "id1;id2;" with a trailing ';'. Readers split with RemoveEmptyEntries, so
                // the trailing separator adds no entry.
                receive.InceptMembers += sL.ToString() + ";";
            }

            receive.SendMember = sendMemID;
            receive.Title = title;
            receive.IsNewMail = "";
            receive.Exigence = 3;
            //timestamp
            receive.Date = DateTime.Now;

            receive.Body = content;

            // A sender of ID.Empty has no member record to look up, so the caller-supplied name is
            // shown instead of the department path from GetDeptString.
            if (receive.SendMember == ID.Empty) {
                receive.SendMemberOrganize = sendMemberName;
            } else {
                receive.SendMemberOrganize = GetDeptString(sendMemID);
            }


            string fileList = "";

            // Session["MemID"] must be set. The temp folder built from it is where attachments are
            // copied before SaveMailReceive moves them to the mail's own folder.
            string SessionTempPath = Share.IO.GetNewTempRelativePath(System.Web.HttpContext.Current.Session["MemID"].ToString());

            string absPath = filePath;
            if (!string.IsNullOrEmpty(filePath)) {
                // A relative path is first mapped through the web root; if that gives no existing
                // directory, Share.IO.GetAbsolutePath is tried. MapPath errors are swallowed so
                // this fallback still runs.
                if (IsRelativePath(filePath)) {
                    try {
                        absPath = System.Web.HttpContext.Current.Server.MapPath(filePath);
                    } catch { }
                    if (!Directory.Exists(absPath)) {
                        absPath = Share.IO.GetAbsolutePath(filePath);
                    }
                }

                // A path with an extension is taken as one file; otherwise every file in the
                // directory tree is listed. Each fileList entry is a temp-folder path followed by
                // '|', e.g. a.doc and b.txt give "<temp>a.doc|<temp>b.txt|". Files with the same
                // name in different subfolders give the same entry.
                if (!string.IsNullOrEmpty(Path.GetExtension(absPath))) {
                    fileList = SessionTempPath + Path.GetFileName(absPath) + "|";
                } else {
                    if (Directory.Exists(absPath)) {
                        DirectoryInfo di = new DirectoryInfo(absPath);
                        foreach (FileInfo fi in di.GetFiles("*", SearchOption.AllDirectories)) {
                            fileList += SessionTempPath + fi.Name + "|";
                        }
                    }
                }
                // Copies the attachments into the session temp folder so that GetMailTempDirectory
                // and SaveMailReceive can pick them up from there.
                AccessoryHandler(filePath, SessionTempPath);
            }

            // Both branches store the mail for the recipient; IsMailBoxFull only decides which
            // result list the id joins. The returned record is assigned back to receive so later
            // iterations see the ID set on the first insert.
            foreach (var innerList in inceptList) {
                if (!IsMailBoxFull(innerList)) {
                    receive = SaveMailReceive(innerList, receive, fileList, imgPath, null, false);
                    Successed.Add(innerList);
                }
                else {
                    receive = SaveMailReceive(innerList, receive, fileList, imgPath, null, false);
                    unSuccessed.Add(innerList);
                }


            }

            // The arrays are replaced only when the caller passed non-null arrays; a caller
            // passing null gets nothing back through them.
            if (success != null) success = Successed.ToArray();
            if (failed != null) failed = unSuccessed.ToArray();

            // Example: three recipients, one of them with a full mailbox, give two successes, one
            // failure and a false result.
            if (Successed.Count == inceptList.Length) return true;

            return false;
        }

        public static bool SendInnerMail(Guid[] inceptList, Guid sendMemID, string sendMemberName, string title, string content, string filePath, string imgPath) {

            // Non-null empty arrays are passed so that the full overload fills them; their
            // contents are then discarded and only the bool is returned.
            var _success = new Guid[] { };
            var _failed = new Guid[] { };

            return SendInnerMail(inceptList, sendMemID, sendMemberName, title, content, filePath, imgPath, ref _success, ref _failed);

        }

        #region 功能方法

        /// <summary>
        /// 是否已经到达邮箱的限制大小
        /// </summary>
        /// <returns></returns>
        public static bool WillBeFull(Guid MemID, long size) {
            // Checks whether adding size bytes would exceed the limit. With a limit of 1000 and
            // 900 used, size 100 gives 1000, which is not above the limit, so false; size 101
            // gives true. Each call runs two separate database lookups.
            if ((GetMemberMailBoxUseSize(MemID) + size) > GetMemberMailBoxMaxSize(MemID)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 邮箱是否已满
        /// </summary>
        /// <returns></returns>
        public static bool IsMailBoxFull(Guid memID) {
            // Unlike WillBeFull, reaching the limit exactly already counts as full, e.g. 1000 used
            // of 1000.
            if (GetMemberMailBoxUseSize(memID) >= GetMemberMailBoxMaxSize(memID)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定人占有的空间大小
        /// </summary>
        /// <param name="MemID"></param>
        /// <returns></returns>
        public static long GetMemberMailBoxUseSize(Guid MemID) {

            // Opens its own data context on every call, so each quota check hits the database
            // again.
            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {

                // Adds the member's draft and sent sizes (matched by sendmember) to the size of
                // every received mail listed for them in app_mail_index. A subquery with no rows
                // yields NULL, which the CASE expressions turn into 0. A received mail counts its
                // full size for each of its recipients.
                string[] sqlStrings = new string[] 
                { 
                "select", 
                "(case when total.sendsize is null then 0 else total.sendsize end) + ", 
                "(case when total.draftsize is null then 0 else total.draftsize end) + ", 
                "(case when total.receivesize is null then 0 else total.receivesize end) as [value] ", 
                "from ",
                "(select ", 
                "(select sum(size) from app_mail_draft where sendmember={0}) as draftsize,",
                "(select sum(size) from app_mail_send where sendmember={0}) as sendsize,", 
                "(select sum(size) from app_mail_receive where id in (select mailid from app_mail_index where inceptmember = {0})) as receivesize ",
                ") as total" };

                string sqlString = string.Join("", sqlStrings);

                // ExecuteQuery turns {0} into a SQL parameter filled from MemID. The query yields
                // one row, and Sum just unwraps it.
                IEnumerable<long> result = database.ExecuteQuery<long>(sqlString, MemID);

                return result.Sum();

            }
        }

        /// <summary>
        /// 获取个人剩余的空间大小
        /// </summary>
        /// <param name="MemID"></param>
        /// <returns></returns>
        public static long GetMemberMailBoxUnuseSize(Guid MemID) {
            // Clamped to 0, so a mailbox already over its limit, e.g. 1200 used of 1000, reports 0
            // rather than -200.
            long result = GetMemberMailBoxMaxSize(MemID) - GetMemberMailBoxUseSize(MemID);
            if (result < 0) return 0;
            return result;
        }

        /// <summary>
        /// 获取最大空间大小
        /// </summary>
        /// <param name="MemID"></param>
        /// <returns></returns>
        public static long GetMemberMailBoxMaxSize(Guid MemID) {
            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {

                // A member-specific App_Mail_Size row overrides the default, and its value is also
                // written to Session["MailBoxMaxSize"]. SingleOrDefault throws if the member has
                // more than one row.
                App_Mail_Size size = database.App_Mail_Size.SingleOrDefault(row => row.MemberID == MemID);

                if (size != null) {
                    System.Web.HttpContext.Current.Session["MailBoxMaxSize"] = size.MaxSize;
                    return size.MaxSize;
                }

                return GetMailBoxDefaultSize();
            }
        }

        /// <summary>
        /// 获取默认空间大小
        /// </summary>
        /// <returns></returns>
        public static long GetMailBoxDefaultSize() {
            // The default is read once per session and cached in Session["MailBoxDefaultSize"], so
            // a changed database value is not seen until a new session starts.
            if (System.Web.HttpContext.Current.Session["MailBoxDefaultSize"] == null) {
                using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {
                    long MailBoxDefaultSize = 104857600;
                    try {
                        // The default limit is kept in the App_Mail_Size row of a fixed member id.
                        // Single throws when that row is missing or duplicated. That error, or any
                        // database failure, falls back to the literal value, which is then cached
                        // the same way.
                        App_Mail_Size size = database.App_Mail_Size.Single(row => row.MemberID == ID.GetIdByString("b8c9c4d2-52c0-43a6-b6e6-195ff1876b0e"));

                        System.Web.HttpContext.Current.Session["MailBoxDefaultSize"] = size.MaxSize;
                        return size.MaxSize;
                    } catch (Exception) {
                        System.Web.HttpContext.Current.Session["MailBoxDefaultSize"] = MailBoxDefaultSize;
                        return MailBoxDefaultSize;
                    }
                }
            }
            // The (long) cast unboxes the cached object, which works only if the stored value is a
            // long.
            return (long)System.Web.HttpContext.Current.Session["MailBoxDefaultSize"];
        }

        /// <summary>
        /// 获取归档时随机抽取的文件存放的日期文件夹名  
        /// </summary>
        /// <param name="vDate"></param>
        /// <returns></returns>
        public static string GetBackupDateFolder(string vDate) {
            DateTime backupDate;

            // Any string DateTime.TryParse accepts under the current culture yields an eight-digit
            // year-month-day folder name; anything else yields an empty string.
            if (DateTime.TryParse(vDate, out backupDate)) {
                return backupDate.ToString("yyyyMMdd");
            }
            return "";
        }

        /// <summary>
        /// 格式化百分比
        /// </summary>
        /// <param name="MemID"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string GetFormatPercent(Guid memID, long size) {
            if (size > 0) {
                double percent = (double)size;
                // The limit is divided by 100 in long arithmetic first. For example, size 50000
                // with limit 200000 gives 50000 / 2000 = 25, shown as "25%". Results are capped at
                // 100 and rounded to two decimals; a size of 0 or less gives "0%" without a
                // database call.
                percent = percent / (GetMemberMailBoxMaxSize(memID) / 100);

                if (percent > 100) percent = 100;

                return Math.Round(percent, 2).ToString() + "%";
            }

            return "0%";
        }

        /// <summary>
        /// 格式化大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string GetFormatSize(long size) {
            if (size > 0) {
                string unit;

                Double result = size;
                // Units step up only when a value is strictly above 1024: 1536 bytes gives "1.5KB"
                // and 3145728 gives "3MB", but exactly 1048576 bytes stays at 1024 and prints
                // "1024KB". The number uses the current culture's format, and zero or negative
                // sizes print "0KB".
                result = result / 1024;       // to K

                if (result > 1024.0) {
                    result = result / 1024;    // to M
                    unit = "MB";

                    if (result > 1024.0) {
                        result = result / 1024; // to G
                        unit = "GB";
                    }
                } else {
                    unit = "KB";
                }

                result = Math.Round(result, 2);

                return result.ToString() + unit;
            }

            return "0KB";
        }

        /// <summary>
        /// 处理附件文件
        /// </summary>
        /// <param name="sourceUrl"></param>
        /// <param name="destinationUrl"></param>
        private static void AccessoryHandler(string sourceUrl, string destinationUrl) {
            // The source is resolved as in SendInnerMail: web-root mapping first, then
            // Share.IO.GetAbsolutePath if that is not an existing directory. MapPath errors are
            // not caught here.
            string sourcePath = sourceUrl;
            string destinationPath = destinationUrl;

            if (IsRelativePath(sourceUrl)) {

                sourcePath = System.Web.HttpContext.Current.Server.MapPath(sourceUrl);

                if (!Directory.Exists(sourcePath)) {
                    sourcePath = Share.IO.GetAbsolutePath(sourceUrl);
                }
            }

            // The destination is only resolved through Share.IO.GetAbsolutePath. It must end with
            // a directory separator, because the file name is appended directly.
            if (IsRelativePath(destinationUrl)) {
                destinationPath = Share.IO.GetAbsolutePath(destinationUrl);
            }


            // A source with an extension is copied as a single file. File.Copy is called without
            // overwrite, so it throws if that file already exists in the destination. A source
            // without an extension that is not an existing directory copies nothing.
            if (!string.IsNullOrEmpty(Path.GetExtension(sourcePath))) {
                if (!Directory.Exists(destinationPath)) {
                    Directory.CreateDirectory(destinationPath);
                }

                File.Copy(sourcePath, destinationPath + Path.GetFileName(sourcePath));
            } else {
                if (Directory.Exists(sourcePath)) {
                    // Both branches end with the whole tree copied into destinationPath, with
                    // same-named files overwritten.
                    if (Directory.Exists(destinationPath)) {
                        CopyDirectory(sourcePath, destinationPath);
                    } else {
                        Directory.CreateDirectory(destinationPath);
                        CopyDirectory(sourcePath, destinationPath);
                    }
                }
            }
        }

        /// <summary>
        /// 发送邮件提醒消息
        /// </summary>
        /// <param name="IDArray"></param>
        /// <param name="receive"></param>
        private static void SendMailMessage(Guid[] IDArray, App_Mail_Receive receive) {
            App_Mail_Receive mailreceive = receive;

            // Builds one reminder whose URL opens the mail by ID and whose Code is the mail ID.
            // UserID comes from the first array entry, so IDArray must hold at least one id;
            // Basic_Messages.Messages.InsertBatchMessage receives the whole array.
            Basic_Messages.Messages.Message message = new Basic_Messages.Messages.Message();
            message.Title = "电子邮件";
            message.Content = string.Empty;
            message.UserID = IDArray[0];
            message.ValidTime = DateTime.Now;
            message.Caption = mailreceive.Title;
            message.URL = "/applications/email/MailReceiveContent.aspx?ID=" + mailreceive.ID.ToString();
            message.Type = "";
            message.Code = mailreceive.ID.ToString();

            Basic_Messages.Messages.InsertBatchMessage(IDArray, message);
        }

        /// <summary>
        /// 发送邮件提醒消息
        /// </summary>
        /// <param name="MemID"></param>
        /// <param name="receive"></param>
        private static void SendMailMessage(Guid MemID, App_Mail_Receive receive) {
            App_Mail_Receive mailreceive = receive;

            Basic_Messages.Messages.Message message = new Basic_Messages.Messages.Message();
            message.Title = "电子邮件";
            message.Content = string.Empty;
            message.UserID = MemID;
            message.ValidTime = DateTime.Now;
            message.Caption = mailreceive.Title;
            message.URL = "/applications/email/MailReceiveContent.aspx?ID=" + mailreceive.ID.ToString();
            message.Type = "";
            message.Code = mailreceive.ID.ToString();

            // Looks for an existing reminder with the same title, mail ID, user and caption, and
            // inserts only when none exists. Calling this again for the same mail and recipient
            // therefore adds no second reminder.
            Basic_Messages.Messages.Message[] ms = Basic_Messages.Messages.FindMessages(message.Title, message.Code, "", message.UserID, null, message.Caption, null);

            if (ms.Length == 0) {
                Basic_Messages.Messages.InsertMessage(message);
            }
        }

        /// <summary>
        /// 从人员列表中获取个人ID列表字符串
        /// </summary>
        /// <param name="xml">组织总元素</param>
        /// <param name="inceptList">人员列表</param>
        /// <returns></returns>
        public static string GetPersonString(XElement xml, string inceptList) {
            string persons = string.Empty;
            List<string> allids = new List<string>();

            // Tokens are member or group IDs separated by ';', with outer separators trimmed. Each
            // token is searched for anywhere in the tree, root included. Every element of xml must
            // carry an ID attribute, or the lookup throws.
            inceptList = inceptList.Trim(';');

            XElement memXe;
            string[] peopleid;

            foreach (string person in inceptList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
                memXe = xml.DescendantsAndSelf().Where(m => m.Attribute("ID").Value.Equals(person)).FirstOrDefault();

                if (memXe != null) {
                    // Department, station and group elements expand to all Personnel elements
                    // beneath them, and a Personnel element adds itself. Unknown IDs and other
                    // element kinds add nothing. Example: "D1;P2;" where D1 contains P1 and P2
                    // yields "P1;P2".
                    if (memXe.Name == MemberType.Dept.ToString() || memXe.Name == MemberType.Station.ToString() || memXe.Name == MemberType.Group.ToString()) {
                        //挑出部门、岗位、用户组下的人，添加到allids
                        peopleid = memXe.DescendantsAndSelf(MemberType.Personnel.ToString()).ToArray().Select(m => m.Attribute("ID").Value).ToArray().Distinct().ToArray();

                        allids.AddRange(peopleid);
                    }

                    if (memXe.Name == MemberType.Personnel.ToString()) {
                        //是人，添加本人
                        allids.Add(memXe.Attribute("ID").Value);
                    }

                }
            }
            // Distinct keeps the first occurrence, so the order follows each person's first
            // mention in inceptList.
            persons = string.Join(";", allids.Distinct().ToArray());
            return persons;
        }

        public static string GetPersonString(XElement xml, string inceptList, string type) {
            string persons = string.Empty;
            List<string> allids = new List<string>();

            // Same expansion as the two-argument overload but collects Name attributes; any type
            // other than "Name" returns an empty string. Distinct works on names here, so two
            // people with the same name appear once.
            inceptList = inceptList.Trim(';');

            if (!string.IsNullOrEmpty(type) && type == "Name") {

                XElement memXe;
                string[] peopleid;

                foreach (string person in inceptList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
                    memXe = xml.DescendantsAndSelf().Where(m => m.Attribute("ID").Value.Equals(person)).FirstOrDefault();

                    if (memXe != null) {
                        if (memXe.Name == MemberType.Dept.ToString() || memXe.Name == MemberType.Station.ToString() || memXe.Name == MemberType.Group.ToString()) {
                            //挑出部门、岗位、用户组下的人，添加到allids
                            peopleid = memXe.DescendantsAndSelf(MemberType.Personnel.ToString()).ToArray().Select(m => m.Attribute("Name").Value).ToArray().Distinct().ToArray();

                            allids.AddRange(peopleid);
                        }

                        if (memXe.Name == MemberType.Personnel.ToString()) {
                            //是人，添加本人
                            allids.Add(memXe.Attribute("Name").Value);
                        }

                    }
                }
            }
            persons = string.Join(";", allids.Distinct().ToArray());
            return persons;
        }

        /// <summary>
        /// 从人员ID列表中获取人员名称列表
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="memID"></param>
        /// <returns></returns>
        public static string GetPersonNameString(XElement xml, string PersonIDString) {
            // Matches the IDs directly without expanding departments. Names come out in the tree's
            // document order, not the order of PersonIDString. IDs that are not found are dropped,
            // and an empty result gives an empty string.
            string[] PersonIDArray = PersonIDString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();

            var allids = xml.DescendantsAndSelf().
                Where(it => PersonIDArray.Contains(it.Attribute("ID").Value)).
                Select(it => new { ID = it.Attribute("ID").Value, Name = it.Attribute("Name").Value }).
                Distinct();


            if (allids.ToArray().Length > 0) {
                return string.Join(";", allids.ToArray().Select(it => it.Name).Distinct().ToArray());
            }

            return string.Empty;
        }

        /// <summary>
        /// 处理邮件附件
        /// </summary>
        /// <returns></returns>
        public static string GetMailTempDirectory(ref string content, string fileList, string imgPath, string oldAccessotyPath) {

            // Asks Share.IO.GetNewTempRelativePath for a temp path based on Session["MemID"].
            // Callers use the returned path as the source folder whose files are then copied into
            // the permanent mail folder.
            string sessionTempPath = Share.IO.GetNewTempRelativePath(System.Web.HttpContext.Current.Session["MemID"].ToString());

            // content goes through Share.IO.GetSaveHTML with the temp Image folder as target. This
            // happens for imgPath only when its absolute folder exists, and for oldAccessotyPath's
            // Image folder whenever that argument is set. The result reaches the caller through
            // the ref parameter.
            if (!string.IsNullOrEmpty(imgPath)) {
                string tempPath = Share.IO.GetAbsolutePath(imgPath);
                if (Directory.Exists(tempPath)) {
                    content = Share.IO.GetSaveHTML(sessionTempPath + "Image", imgPath, content);
                }
            }

            if (!string.IsNullOrEmpty(oldAccessotyPath)) {
                content = Share.IO.GetSaveHTML(sessionTempPath + "Image", oldAccessotyPath + "Image", content);
            }

            // fileList is the '|'-separated list of the kind SendInnerMail builds, handed to
            // Share.IO.GetCleanAccessories together with the temp path.
            if (!string.IsNullOrEmpty(fileList)) {
                Share.IO.GetCleanAccessories(sessionTempPath, fileList);
            }
            return sessionTempPath;
        }

        /// <summary>
        /// 得到邮件附件的存放路径
        /// </summary>
        /// <param name="date"></param>
        /// <param name="mailID"></param>
        /// <returns></returns>
        public static string GetMailAccessoryPath(DateTime date, Guid mailID) {
            // Builds the same "MailReceive" path that SaveMailReceive computes from the mail's
            // date and ID, which is where its files were copied.
            return Share.IO.GetAccessoryRelativePath(date, "MailReceive", mailID.ToString());
        }

        /// <summary>
        /// 保存邮件到草稿箱
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static App_Mail_Draft SaveMailDraft(App_Mail_Draft draft, string accessoryUrl) {

            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {
                string AccessotyPath = string.Empty;

                try {
                    // An existing row is updated in place. Its attachment folder is computed from
                    // the stored row.Date before that date is overwritten below.
                    App_Mail_Draft row = database.App_Mail_Draft.SingleOrDefault(p => p.ID == draft.ID);

                    if (row != null) {

                        AccessotyPath = Share.IO.GetAccessoryRelativePath(row.Date, "MailDraft", row.ID.ToString());

                        row.Title = draft.Title;
                        row.SendMember = draft.SendMember;
                        row.InceptMembers = draft.InceptMembers;
                        row.Exigence = draft.Exigence;
                        row.MailAddress = draft.MailAddress;
                        row.Date = draft.Date;
                        row.Body = Share.IO.GetSaveHTML(AccessotyPath + "Image", accessoryUrl + "Image", draft.Body);

                        // Size is the attachment folder size from Share.IO.GetSize plus the body
                        // length in characters; GetMemberMailBoxUseSize sums these values.
                        row.Size = Share.IO.GetSize(accessoryUrl) + draft.Body.Length;

                        database.SubmitChanges();

                        // Files are copied after the database commit, so a copy failure reaches
                        // the catch below with the row already saved.
                        AccessoryHandler(accessoryUrl, AccessotyPath);

                        return row;
                    }

                    // A new draft is inserted first to get its ID, because the attachment folder
                    // name depends on it. Body and Size are then set and stored by a second
                    // SubmitChanges on the now tracked entity.
                    if (draft.ID == ID.Empty) {
                        draft.ID = ID.NewID();
                        database.App_Mail_Draft.InsertOnSubmit(draft);
                        database.SubmitChanges();

                        AccessotyPath = Share.IO.GetAccessoryRelativePath(draft.Date, "MailDraft", draft.ID.ToString());

                        draft.Body = Share.IO.GetSaveHTML(AccessotyPath + "Image", accessoryUrl + "Image", draft.Body);
                        draft.Size = Share.IO.GetSize(accessoryUrl) + draft.Body.Length;
                        database.SubmitChanges();

                        AccessoryHandler(accessoryUrl, AccessotyPath);
                    }

                    JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                    log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    log.Data = "邮件" + draft.Title + "成功保存到用户" + JALSALIA.Members.Instance.GetMember(draft.SendMember).Name + "的草稿箱";
                    log.Level = System.Diagnostics.EventLogEntryType.Information;
                    log.Opcode = "保存草稿箱";
                    log.TimeCreated = DateTime.Now;
                    log.Title = "电子邮件";
                    log.UserName = JALSALIA.Members.Instance.GetMember(draft.SendMember).Name;

                    JALSALIA.Extensions.EventLog.InsertLog(log);
                } catch (Exception ex) {
                    // Errors are logged rather than thrown, and the draft passed in is returned.
                    // The log text looks up the sender through
                    // JALSALIA.Members.Instance.GetMember.
                    JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                    log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    log.Data = "邮件" + draft.Title + "保存到用户" + JALSALIA.Members.Instance.GetMember(draft.SendMember).Name + "的草稿箱失败 " + ex.Message;
                    log.Level = System.Diagnostics.EventLogEntryType.Error;
                    log.Opcode = "保存草稿箱";
                    log.TimeCreated = DateTime.Now;
                    log.Title = "电子邮件";
                    log.UserName = JALSALIA.Members.Instance.GetMember(draft.SendMember).Name;

                    JALSALIA.Extensions.EventLog.InsertLog(log);
                }
                // Reached for inserts and after a caught error; updates returned the tracked row
                // earlier.
                return draft;
            }
        }

        public static App_Mail_Draft SaveMailDraft(App_Mail_Draft draft, string fileList, string imgPath, string oldImgPath) {
            string content = draft.Body;
            // The temp folder produced here is both the source of the attachments and the base
            // that Share.IO.GetDisplayHTML renders the body against before the core overload
            // stores it.
            string accessotyPath = GetMailTempDirectory(ref content, fileList, imgPath, oldImgPath);

            draft.Body = Share.IO.GetDisplayHTML(accessotyPath, content);

            return SaveMailDraft(draft, accessotyPath);
        }

        /// <summary>
        /// 保存邮件到发件箱
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static App_Mail_Send SaveMailSend(App_Mail_Send send, string ePath) {
            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {
                string AccessoryPath = string.Empty;

                try {
                    // Same update-or-insert flow as SaveMailDraft, using the "MailSend" folder and
                    // also copying ReceiveID. Only inserts write a success log entry.
                    App_Mail_Send row = database.App_Mail_Send.SingleOrDefault(p => p.ID == send.ID);

                    if (row != null) {
                        AccessoryPath = Share.IO.GetAccessoryRelativePath(row.Date, "MailSend", row.ID.ToString());

                        row.Title = send.Title;
                        row.SendMember = send.SendMember;
                        row.InceptMembers = send.InceptMembers;
                        row.Exigence = send.Exigence;
                        row.MailAddress = send.MailAddress;
                        row.Date = send.Date;
                        row.ReceiveID = send.ReceiveID;
                        row.Body = Share.IO.GetSaveHTML(AccessoryPath + "Image", ePath + "Image", send.Body);
                        row.Size = Share.IO.GetSize(ePath) + send.Body.Length;

                        database.SubmitChanges();

                        AccessoryHandler(ePath, AccessoryPath);

                        return row;
                    }

                    if (send.ID == ID.Empty) {
                        send.ID = ID.NewID();
                        send.IsChecked = "";
                        database.App_Mail_Send.InsertOnSubmit(send);
                        database.SubmitChanges();

                        AccessoryPath = Share.IO.GetAccessoryRelativePath(send.Date, "MailSend", send.ID.ToString());
                        send.Body = Share.IO.GetSaveHTML(AccessoryPath + "Image", ePath + "Image", send.Body);

                        send.Size = Share.IO.GetSize(ePath) + send.Body.Length;

                        database.SubmitChanges();

                        AccessoryHandler(ePath, AccessoryPath);

                        JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                        log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                        log.Data = "邮件" + send.Title + "成功保存到用户" + JALSALIA.Members.Instance.GetMember(send.SendMember).Name + "的发件箱";
                        log.Level = System.Diagnostics.EventLogEntryType.Information;
                        log.Opcode = "保存发件箱";
                        log.TimeCreated = DateTime.Now;
                        log.Title = "电子邮件";
                        log.UserName = JALSALIA.Members.Instance.GetMember(send.SendMember).Name;

                        JALSALIA.Extensions.EventLog.InsertLog(log);
                    }
                } catch (Exception ex) {
                    // As with drafts, failures are logged and swallowed, and the send object
                    // passed in is returned.
                    JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                    log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    log.Data = "邮件" + send.Title + "保存到用户" + JALSALIA.Members.Instance.GetMember(send.SendMember).Name + "的发件箱失败 " + ex.Message;
                    log.Level = System.Diagnostics.EventLogEntryType.Error;
                    log.Opcode = "保存发件箱";
                    log.TimeCreated = DateTime.Now;
                    log.Title = "电子邮件";
                    log.UserName = JALSALIA.Members.Instance.GetMember(send.SendMember).Name;

                    JALSALIA.Extensions.EventLog.InsertLog(log);
                }
            }
            return send;
        }

        public static App_Mail_Send SaveMailSend(App_Mail_Send send, string fileList, string imgPath, string oldImgPath) {
            string content = send.Body;
            string accessotyPath = GetMailTempDirectory(ref content, fileList, imgPath, oldImgPath);

            send.Body = Share.IO.GetDisplayHTML(accessotyPath, content);

            // Mirrors the draft overload, with SaveMailSend as the target.
            return SaveMailSend(send, accessotyPath);

        }

        /// <summary>
        /// 保存邮件到收件箱
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static App_Mail_Receive SaveMailReceive(Guid inceptMemID, App_Mail_Receive receive, string ePath, bool saveToSend) {

            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {
                // mailreceive and receive are the same object, so the ID assigned below is visible
                // through both. The call that sees ID.Empty inserts the mail and writes an
                // App_Mail_Index row for each id in InceptMembers. A call with the ID already set
                // only checks the given recipient's quota.
                App_Mail_Receive mailreceive = receive;

                try {

                    string AccessoryPath = string.Empty;

                    if (receive.ID == ID.Empty) {

                        receive.ID = ID.NewID();
                        receive.DeletedByMember = "";
                        receive.BeFull = string.Empty;
                        database.App_Mail_Receive.InsertOnSubmit(receive);
                        // The mail is submitted before its folder is computed, because
                        // GetAccessoryRelativePath needs the new ID and date.
                        database.SubmitChanges();

                        AccessoryPath = Share.IO.GetAccessoryRelativePath(receive.Date, "MailReceive", receive.ID.ToString());

                        AccessoryHandler(ePath, AccessoryPath);
                        // Links in the body that still point at the temp folder ePath are
                        // redirected to the permanent folder by replacing the HTML-encoded form of
                        // one path with the other.
                        receive.Body = receive.Body.Replace(System.Web.HttpContext.Current.Server.HtmlEncode(ePath), System.Web.HttpContext.Current.Server.HtmlEncode(AccessoryPath));

                        // Size counts the copied files plus the body length, cast to int.
                        receive.Size = (int)Share.IO.GetSize(AccessoryPath) + receive.Body.Length;


                        long size = receive.Size;
                        // Only the recipient passed in is checked here. Its id is appended to
                        // BeFull, a ';'-separated list, with duplicates removed; e.g. an empty
                        // BeFull and id X give "X".
                        if (WillBeFull(inceptMemID, size)) {
                            receive.BeFull = string.Join(";", (receive.BeFull + ";" + inceptMemID.ToString()).Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray());
                        }


                        // IsFull uses a substring test on BeFull, so it is true when that
                        // recipient's id text appears in the list.
                        foreach (string memID in mailreceive.InceptMembers.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
                            database.App_Mail_Index.InsertOnSubmit(new App_Mail_Index() {
                                MailID = mailreceive.ID,
                                InceptMember = new Guid(memID),
                                IsNew = true,
                                IsFull = receive.BeFull.Contains(memID) ? true : false
                            });
                        }

                        database.SubmitChanges();

                        mailreceive = receive;

                        JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                        log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                        log.Data = "邮件" + mailreceive.Title + "成功保存到用户" + GetPersonString(JALSALIA.Extensions.Member.Members, receive.InceptMembers, "Name") + "的收件箱";
                        log.Level = System.Diagnostics.EventLogEntryType.Information;
                        log.Opcode = "保存收件箱";
                        log.TimeCreated = DateTime.Now;
                        log.Title = "电子邮件";
                        log.UserName = (JALSALIA.Members.Instance.GetMember(mailreceive.SendMember)) == null ? "系统" : JALSALIA.Members.Instance.GetMember(mailreceive.SendMember).Name;

                        JALSALIA.Extensions.EventLog.InsertLog(log);

                    }
                    else {
                        // For a mail already stored, this recipient is only marked full: the id
                        // plus ';' is appended to BeFull, and the matching index row gets IsFull.
                        // Single throws if that mail or index row is missing.
                        if (WillBeFull(inceptMemID, mailreceive.Size)) {
                            mailreceive.BeFull = mailreceive.BeFull + inceptMemID.ToString() + ";";
                            database.App_Mail_Receive.Single(row => row.ID == mailreceive.ID).BeFull = mailreceive.BeFull;
                            database.App_Mail_Index.Single(row => row.MailID == mailreceive.ID && row.InceptMember == inceptMemID).IsFull = true;
                            database.SubmitChanges();
                        }
                    }

                    // A reminder is sent for every recipient call, whether or not the mailbox is
                    // full.
                    SendMailMessage(inceptMemID, mailreceive);

                } catch (Exception ex) {
                    // Unlike the draft and send savers, failures are logged and rethrown, so
                    // SendInnerMail stops at the first recipient that fails.
                    JALSALIA.EventLog.Log log = new JALSALIA.EventLog.Log();

                    log.Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                    log.Data = "邮件" + mailreceive.Title + "保存到用户" + JALSALIA.Members.Instance.GetMember(inceptMemID).Name + "的收件箱失败 " + ex.Message;
                    log.Level = System.Diagnostics.EventLogEntryType.Error;
                    log.Opcode = "保存收件箱";
                    log.TimeCreated = DateTime.Now;
                    log.Title = "电子邮件";
                    log.UserName = (JALSALIA.Members.Instance.GetMember(mailreceive.SendMember)) == null ? "系统" : JALSALIA.Members.Instance.GetMember(mailreceive.SendMember).Name;

                    JALSALIA.Extensions.EventLog.InsertLog(log);
                    throw;
                }
                return mailreceive;
            }
        }

        public static App_Mail_Receive SaveMailReceive(Guid inceptMemID, App_Mail_Receive receive, string fileList, string imgPath, string oldImgPath, bool saveToSend) {
            string content = receive.Body;
            // Unlike the draft and send overloads, the body is stored as GetMailTempDirectory
            // returns it, without Share.IO.GetDisplayHTML.
            string accessotyPath = GetMailTempDirectory(ref content, fileList, imgPath, oldImgPath);

            receive.Body = content;

            return SaveMailReceive(inceptMemID, receive, accessotyPath, saveToSend);
        }

        public static App_Mail_Receive SaveMailReceive(App_Mail_Receive receive, string fileList, string imgPath, string oldImgPath, ref string showMsg, bool saveToSend) {
            // Saves one mail for all its recipients in a single pass and reports through showMsg.
            // Nothing is stored when receive.ID is already set.
            string content = receive.Body;
            string accessotyPath = GetMailTempDirectory(ref content, fileList, imgPath, oldImgPath);

            receive.Body = content;

            App_Mail_Receive mailreceive = receive;
            using (App_MailDataClassesDataContext database = new App_MailDataClassesDataContext()) {

                string AccessoryPath = string.Empty;


                if (receive.ID == ID.Empty) {
                    receive.ID = ID.NewID();
                    receive.DeletedByMember = "";
                    receive.BeFull = string.Empty;
                    // Nothing is submitted before the folder is computed. The ID assigned in
                    // memory is enough for the path, and one SubmitChanges at the end stores the
                    // mail and all index rows together.
                    database.App_Mail_Receive.InsertOnSubmit(receive);

                    AccessoryPath = Share.IO.GetAccessoryRelativePath(receive.Date, "MailReceive", receive.ID.ToString());

                    AccessoryHandler(accessotyPath, AccessoryPath);
                    receive.Body = receive.Body.Replace(System.Web.HttpContext.Current.Server.HtmlEncode(accessotyPath), System.Web.HttpContext.Current.Server.HtmlEncode(AccessoryPath));
                    receive.Size = (int)Share.IO.GetSize(AccessoryPath) + receive.Body.Length;


                    // Recipient ids are de-duplicated and parsed as Guids; a malformed entry
                    // throws here before anything is submitted. IsFull is always false on this
                    // path because no quota check runs.
                    Guid[] inceptMemIDArray = mailreceive.InceptMembers.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Distinct().Select(it => new Guid(it)).ToArray();

                    foreach (Guid inceptMemID in inceptMemIDArray) {
                        database.App_Mail_Index.InsertOnSubmit(new App_Mail_Index() {
                            MailID = mailreceive.ID,
                            InceptMember = inceptMemID,
                            IsNew = true,
                            IsFull = false
                        });
                    }
                    database.SubmitChanges();

                    // One batch reminder covers all recipients. This overload has no try/catch, so
                    // database and file errors reach the caller.
                    SendMailMessage(inceptMemIDArray, mailreceive);

                    mailreceive = receive;
                    JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log() {
                        Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                        Data = "邮件" + mailreceive.Title + "成功保存到用户" + GetPersonString(JALSALIA.Extensions.Member.Members, receive.InceptMembers, "Name") + "的收件箱",
                        Level = System.Diagnostics.EventLogEntryType.Information,
                        Opcode = "保存收件箱",
                        TimeCreated = DateTime.Now,
                        Title = "电子邮件",
                        UserName = (JALSALIA.Members.Instance.GetMember(mailreceive.SendMember)) == null ? "系统" : JALSALIA.Members.Instance.GetMember(mailreceive.SendMember).Name
                    });

                    showMsg = "邮件发送成功！";
                }

            }

            // showMsg is always wrapped in a left-floated span, even when no mail was saved and
            // the caller's original text is kept.
            showMsg = "<span style=\"margin-left:30px;text-align:left;float:left\">" + showMsg + "</span>";

            return mailreceive;
        }

        /// <summary>
        /// 检查是否为绝对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsAbsolutePath(string path) {
            // Only a drive letter, colon and backslash at the start count as absolute, e.g.
            // "D:\files". "/upload/a.doc", "D:/files" and UNC paths starting with "\\" are treated
            // as relative.
            return Regex.IsMatch(path, @"^[a-zA-Z]{1}:\\");
        }

        private static bool IsRelativePath(string path) {
            return !IsAbsolutePath(path);
        }

        public static string GetDeptString(Guid memID) {
            string resultString = "";
            // The member must be a Personnel with at least one station; the cast and the [0] index
            // throw otherwise.
            JALSALIA.Members.Personnel pp = (Personnel)JALSALIA.Members.Instance.GetMember(memID);
            Station ss = pp.GetStations()[0];
            // Finds that first station in the member tree and collects its Dept ancestors, nearest
            // first; reversing puts the top department first. Example: a station under Sales under
            // Head gives "Head/Sales/" followed by the person's name. If the station is not in the
            // tree, FirstOrDefault yields null and the next call throws.
            string[] deptString = JALSALIA.Extensions.Member.Members.DescendantsAndSelf("Station").Where(s => s.Attribute("ID").Value == ss.ID.ToString()).FirstOrDefault().AncestorsAndSelf("Dept").Select(d => d.Attribute("Name").Value).ToArray();
            Array.Reverse(deptString);
            resultString = string.Join("/", deptString);

            resultString = resultString + "/" + pp.Name;

            return resultString;
        }

        #endregion

        #region Mail Utils

        /// <summary> 
        /// 单个邮件地址正则表达式检查函数 
        /// </summary> 
        /// <returns></returns> 
        public static bool IsEmailValid(string mail) {
            int AddrPos = mail.IndexOf("@");
            int PointPos = mail.LastIndexOf(".");
            if ((AddrPos <= 1) || (PointPos <= (AddrPos + 1)) || (PointPos == mail.Length) || (mail.IndexOf(" ") >= 0)) {
                return false;
            } else {
                return true;
            }
        }

        /// <summary> 
        /// 截断超长字符串 
        /// </summary> 
        /// <param name="data"></param> 
        /// <param name="len"></param> 
        /// <returns></returns> 
        public static string TruncationStr(string data, int len) {
            // Returns the first len characters when data has len or more characters, else data
            // unchanged: "abcdef" with 4 gives "abcd". A negative len makes Substring throw, and a
            // null data throws on Length.
            if (data.Length + 1 > len) {
                return data.Substring(0, len);

            } else {
                return data;
            }
        }

        public static void CopyDirectory(string source, string destination) {
            // A trailing separator is added so names can be appended directly; destination must
            // not be empty.
            if (destination[destination.Length - 1] != Path.DirectorySeparatorChar)
                destination += Path.DirectorySeparatorChar;
            if (!Directory.Exists(destination))
                Directory.CreateDirectory(destination);
            if (Directory.Exists(source)) {
                string[] fileSystemEntries = Directory.GetFileSystemEntries(source);
                // Recurses into subdirectories and overwrites existing files of the same name. A
                // missing source leaves only the newly created empty destination.
                foreach (string fileSystemEntrie in fileSystemEntries) {
                    if (Directory.Exists(fileSystemEntrie))
                        CopyDirectory(fileSystemEntrie, destination + Path.GetFileName(fileSystemEntrie));
                    else {
                        File.Copy(fileSystemEntrie, destination + Path.GetFileName(fileSystemEntrie), true);
                    }
                }
            }
        }

        #endregion Mail Utils
    }
}
