/*
 * Produces XML for information-center content. GetDataElement builds a Datasheet for one
 * directory, holding its newest unexpired documents with read markers for the signed-in user, and
 * GetListDescribe turns the whole directory tree into a list of Item elements through an XSL file.
 * Each Item carries this object's Title as its Source, which links the listing to this data
 * provider.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using JALSALIA;
using static Share;
using Applications.InfoCenter;

namespace PlatformManage.HeadPageMagage
{
    public class InfoItemObject : IBaseItem
    {
        #region IBaseItem 成员

        public string Title
        {
            // A fixed string, copied into every listed Item as Source.
            get { return "InfoCenter"; }
        }

        /// <summary>
        /// 获取资讯的XML数据结构
        /// </summary>
        public XElement GetDataElement(string parameter, int amount)
        {
            //根据目录ID得到其信息文档
            Guid id = ID.GetIdByString(parameter);
            // Code and title come from the shared Directory instance by the id parsed from
            // parameter.
            Directory directory = Directory.Instance;

            string code = directory.GetCodeById(id);
            string title = directory.GetTitleById(id);

            // An amount of zero returns only the header with no rows, and never null.
            if (amount == 0)
                return new XElement("Datasheet",
                    new XAttribute("Title", title),
                    new XAttribute("Code", code),
                    new XAttribute("More", "window.open('/Applications/InfoCenter/Default.aspx?ID=" + id.ToString() + "','ReadInfo','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');return false;"),
                    new XAttribute("Icon", string.Empty)
                    );

            var documents = directory.GetDocumentsById(id);
            // A directory without a document collection yields null rather than an empty
            // Datasheet.
            if (documents == null) return null;

            // Keeps documents whose disabled date is now or later.
            var notOverdue = documents.Where(d => d.DisabledDate >= DateTime.Now);

            // Needs an OnLineUser in session; IsRead is true when any read-log entry has that
            // user's personnel id.
            var tmpOnLineUser = System.Web.HttpContext.Current.Session["OnLineUser"] as OnLineUser;
            var currentDocument = from d in notOverdue
                                  select new { d.ID, d.Title, PDate = d.PDate, IsRead = d.App_Info_ReadLog.Count(r => r.UserID == tmpOnLineUser.Personnel.ID) > 0 };

            // ToArray runs the query once; amount 5 with 8 valid documents gives the 5 newest, and
            // a negative amount gives none.
            var docs = currentDocument.OrderByDescending(it => it.PDate).Take(amount).ToArray();    //防止循环多次，取出数据 

            // With no documents the result is null, unlike the header-only result for amount zero.
            if (docs.Length > 0)
            {
                var r = new XElement("Datasheet",
                    new XAttribute("Title", title),
                    new XAttribute("Code", code),
                    new XAttribute("More", "window.open('/Applications/InfoCenter/Default.aspx?ID=" + id.ToString() + "','ReadInfo','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');return false;"),
                    new XAttribute("Icon", string.Empty)
                    );
                // Read documents get an empty NewIcon, unread ones the new-item image.
                foreach (var doc in docs)
                    r.Add(new XElement("Row",
                        new XAttribute("Caption", doc.Title),
                        new XAttribute("Date", doc.PDate),
                        new XAttribute("Click", "window.open('/Applications/InfoCenter/Content.aspx?ID=" + doc.ID.ToString() + "','ReadInfo','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');"),
                        new XAttribute("NewIcon", doc.IsRead ? string.Empty : "/Applications/InfoCenter/images/new.gif")
                        ));
                return r;
            }
            return null;
        }

        /// <summary>
        /// 获取资讯的目录结构
        /// </summary>
        public XElement GetListDescribe()
        {
            System.Xml.Xsl.XslCompiledTransform myXslTrans = new System.Xml.Xsl.XslCompiledTransform();
            // The XSL file is loaded from the site path on each call.
            myXslTrans.Load(System.Web.HttpContext.Current.Server.MapPath("/App_Code/PlatformManage/HeadPageMagage/InfoItemObject.xsl"));
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(strb);
            // The directory tree is serialized to text and read back as input for the transform.
            System.IO.TextReader textReader = new System.IO.StringReader(global::Applications.InfoCenter.Manage.DirectoryXElement.ToString());
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(textReader);
            myXslTrans.Transform(xmlReader, writer);
            //解析result到XElement
            XElement r = XElement.Parse(strb.ToString());
            // Every Item, at any depth, is tagged with Source.
            foreach (var item in r.Descendants("Item"))
                item.Add(new XAttribute("Source", this.Title));
            return r;
        }

        #endregion
    }
}
