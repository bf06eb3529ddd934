/*
 * Holds a fixed list of three head-page item providers, built once in the static constructor.
 * GetListElement gathers each provider's list description under a Root element in list order.
 * GetDataElement picks a provider by Title, ignoring case, and returns that provider's data
 * element.
 */
namespace PlatformManage.HeadPageMagage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Xml.Linq;
    public class HeadPageLib
    {
        private static List<IBaseItem> IBaseItemList;

        static HeadPageLib()
        {
            // The list is static and shared; a new provider only appears in both methods if it is
            // added here.
            IBaseItemList = new List<IBaseItem>();
            IBaseItemList.Add(new MessagesItemObject());
            IBaseItemList.Add(new InfoItemObject());
            IBaseItemList.Add(new ArchivesItemObject());
        }

        public static XElement GetListElement()
        {
            XElement root = new XElement("Root");
            foreach (var item in IBaseItemList)
            {
                root.Add(item.GetListDescribe());
            }
            return root;
        }
        public static XElement GetDataElement(string strFuncName, string strParameter, int iShowAmount)
        {
            IBaseItem baseItem = null;
            try
            {
                // If titles repeat, the first match wins. The empty catch turns any exception
                // raised while matching, such as from a provider whose Title is null, into a null
                // result.
                baseItem
              = (from i in IBaseItemList
                 where i.Title.Equals(strFuncName, StringComparison.OrdinalIgnoreCase)
                 select i).FirstOrDefault();
            }
            catch { }

            // An unknown name returns null rather than throwing, so callers must check the result.
            if (baseItem == null)
            {
                return null;
            }
            else
                return baseItem.GetDataElement(strParameter, iShowAmount);

        }
    }
}
