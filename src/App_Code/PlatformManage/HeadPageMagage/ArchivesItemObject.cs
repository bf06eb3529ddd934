/*
 * Builds the home-page archive block for one directory, plus the directory list that the block can
 * be configured from. GetDataElement turns the parameter into a directory id and takes that
 * directory's newest documents from the Directory singleton. For the user in the session it flags
 * the unread ones with a new icon, then wraps the rows in a Datasheet element that carries the
 * directory title, the code and a "more" script. GetListDescribe runs the directory XML through an
 * XSL file and tags every resulting Item with Title. Both methods read HttpContext.Current, so
 * they only work inside a web request.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using JALSALIA;
using static Share;
using Applications.ArchivesCenter;

namespace PlatformManage.HeadPageMagage
{
    public class ArchivesItemObject : IBaseItem
    {
        #region IBaseItem 成员

        public string Title
        {
            get { return "ArchivesCenter"; }
        }

        /// <summary>
        /// 获取公文的XML数据结构
        /// </summary>
        public XElement GetDataElement(string parameter, int amount)
        {
            //根据目录ID得到其公文
            Guid id = ID.GetIdByString(parameter);
            Directory directory = Directory.Instance;

            // When amount is zero or negative, no documents are queried and a Datasheet is
            // returned with its header attributes and no rows.
            XElement[] rows = new XElement[0];
            if (amount > 0)
            {
                var documents = directory.GetDocumentsById(id);
                // A directory that yields no document collection produces no block at all.
                if (documents == null) return null;

                // A logged-on user is expected in Session["OnLineUser"]. Its Personnel.ID decides
                // whether each document counts as read.
                var tmpOnLineUser = System.Web.HttpContext.Current.Session["OnLineUser"] as OnLineUser;
                // The documents are sorted newest first by PDate, then cut to amount. For example,
                // amount 5 on a directory with 12 documents gives the 5 latest. A document counts
                // as read when any read-log entry carries the current user's id. Read documents
                // get an empty NewIcon.
                rows = (from d in documents
                        orderby d.PDate descending
                        select new { d.ID, d.Title, d.PDate, IsRead = d.App_Archives_ReadLog.Count(l => l.UserID == tmpOnLineUser.Personnel.ID) > 0 }).Take(amount).ToArray()
                        .Select(doc => new XElement("Row",
                            new XAttribute("Caption", doc.Title),
                            new XAttribute("Date", doc.PDate),
                            new XAttribute("Click", "window.open('/Applications/ArchivesCenter/Content.aspx?ID=" + doc.ID.ToString() + "','ReadArchives','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');"),
                            new XAttribute("NewIcon", doc.IsRead ? string.Empty : "/Applications/ArchivesCenter/images/new.gif"))).ToArray();
                // With a positive amount and no documents, the result is null rather than an empty
                // Datasheet.
                if (rows.Length == 0) return null;
            }

            return new XElement("Datasheet",
                new XAttribute("Title", directory.GetTitleById(id)),
                new XAttribute("Code", directory.GetCodeById(id)),
                new XAttribute("More", "window.open('/Applications/ArchivesCenter/Default.aspx?ID=" + id.ToString() + "','ReadArchives','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');return false;"),
                new XAttribute("Icon", string.Empty),
                rows);
        }

        /// <summary>
        /// 获取公文的目录结构
        /// </summary>
        public XElement GetListDescribe()
        {
            // The XSL file is loaded and compiled again on every call.
            System.Xml.Xsl.XslCompiledTransform myXslTrans = new System.Xml.Xsl.XslCompiledTransform();
            myXslTrans.Load(System.Web.HttpContext.Current.Server.MapPath("/App_Code/PlatformManage/HeadPageMagage/ArchivesItemObject.xsl"));
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            // The transform output is collected as a string and parsed back into an XElement so
            // the items can be edited afterwards.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(strb))
                myXslTrans.Transform(Manage.DirectoryXElement.CreateReader(), writer);
            XElement r = XElement.Parse(strb.ToString());
            // Each Item gets Source="ArchivesCenter", the value of Title.
            foreach (var item in r.Descendants("Item"))
                item.Add(new XAttribute("Source", this.Title));
            return r;
        }

        #endregion
    }
}
