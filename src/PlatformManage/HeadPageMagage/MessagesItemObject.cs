/*
 * Provides the "MessageCenter" source for home-page items. GetListDescribe lists each message
 * title as a selectable item. GetDataElement turns the current user's newest valid messages under
 * one title into a Datasheet element with one Row per message. The user id is read from the
 * session key "MemID", so GetDataElement needs a live HttpContext session.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Basic_Messages;

namespace PlatformManage.HeadPageMagage
{
    /// <summary>
    /// MessagesItemObject 的摘要说明
    /// </summary>
    public class MessagesItemObject : IBaseItem
    {
        #region 成员
        public string Title
        {
            get { return "MessageCenter"; }
        }
        public XElement GetDataElement(string parameter, int amount) 
        {
            // The session value must be a Guid string; a missing key throws
            // NullReferenceException. Messages are sorted newest ValidTime first and capped at
            // amount, so an amount of 0 or less yields none. Count() and the foreach below each
            // enumerate the ordered sequence.
            IEnumerable<Messages.Message> query = Messages.GetUserValidMessages(new Guid(HttpContext.Current.Session["MemID"].ToString()), parameter, null, null)
                                                        .OrderByDescending(p => p.ValidTime)
                                                        .Take(amount);

            // When there are no messages, callers get null rather than an empty Datasheet.
            if (query.Count() == 0)
                return null;

            string icon_url = "";
            XElement message_table = new XElement("Datasheet");
            XAttribute attribute = new XAttribute("Title", parameter);
            message_table.Add(attribute);
            attribute = new XAttribute("More", string.Empty);
            message_table.Add(attribute);
            attribute = new XAttribute("Icon", icon_url);
            message_table.Add(attribute);

            foreach (Messages.Message message in query)
            {
                XElement row = new XElement("Row");
                message_table.Add(row);

                attribute = new XAttribute("Caption", message.Caption);
                row.Add(attribute);
                attribute = new XAttribute("Date", message.ValidTime);
                row.Add(attribute);
                // JavaScriptStringEncode escapes quotes in the URL so they cannot end the '...'
                // literal. Using the fixed window name "ReadMessages" makes later clicks load into
                // the same browser window.
                attribute = new XAttribute("Click", "window.open('" + HttpUtility.JavaScriptStringEncode(message.URL) + "','ReadMessages','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');");
                row.Add(attribute);
                attribute = new XAttribute("NewIcon", string.Empty);
                row.Add(attribute);
            }

            return message_table;
        }

        public XElement GetListDescribe()
        {
            XElement xResult = new XElement("Items", new XAttribute("Title", "消息中心"));
            string[] message_titles = Messages.GetMessageTitle();
            foreach (string message_title in message_titles)
            {
                    // Parameter repeats the title, which is the same kind of value GetDataElement
                    // takes as its filter and sheet Title. Source ties the item back to this
                    // class's Title.
                    xResult.Add(new XElement("Item", 
                        new XAttribute("Title", message_title), 
                        new XAttribute("Parameter", message_title),
                        new XAttribute("Source", Title)));
            }

            return xResult;
        }
        #endregion
    }
}
