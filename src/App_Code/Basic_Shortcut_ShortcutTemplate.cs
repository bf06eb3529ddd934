/*
 * Loads, edits and saves named shortcut menu templates, where each template is the set of
 * Basic_ShortcutTemplate rows that share one TName. GetShortcutTemplate reads those rows into an
 * in-memory list of Shortcut objects. Add and Remove change only that list, and nothing is written
 * until Update is called. Update renumbers the list and then brings the database in line with it
 * by GUID: rows missing from the list are deleted, matching rows are overwritten and new entries
 * are inserted. DeleteName and GetNames work on the stored rows directly.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

namespace Basic_Shortcut
{
    public class ShortcutTemplate
    {
        private List<Shortcut> tmpShortcuts;
        private string tmpTemplateName;

        /// <summary>
        /// The constructor is private, so instances come only from GetShortcutTemplate, which
        /// always fills the list.
        /// </summary>
        private ShortcutTemplate() { }

        /// <summary>
        /// 按名称获取快捷菜单
        /// </summary>
        public static ShortcutTemplate GetShortcutTemplate(string templateName)
        {
            ShortcutTemplate tmpShortcutTemplate = new ShortcutTemplate();
            tmpShortcutTemplate.Name = templateName;

            using (Basic_ShortcutDataClassesDataContext dataBase = new Basic_ShortcutDataClassesDataContext())
            {
                // Entries come back sorted by their stored SOrder, and each row is wrapped by the
                // Shortcut constructor that takes the entity.
                tmpShortcutTemplate.tmpShortcuts = (from s in dataBase.Basic_ShortcutTemplate
                                                    where s.TName.Equals(tmpShortcutTemplate.Name)
                                                    orderby s.SOrder
                                                    select new Shortcut(s)).ToList();
            }

            return tmpShortcutTemplate;
        }

        /// <summary>
        /// 删除一个快捷菜单
        /// </summary>
        /// <param name="name">快捷菜单的名称</param>
        public static void DeleteName(string name)
        {
            using (Basic_ShortcutDataClassesDataContext dataBase = new Basic_ShortcutDataClassesDataContext())
            {
                dataBase.Basic_ShortcutTemplate.DeleteAllOnSubmit(
                    from s in dataBase.Basic_ShortcutTemplate where s.TName.Equals(name) select s);
                dataBase.SubmitChanges();
            }
        }
        public static string[] GetNames()
        {
            using (Basic_ShortcutDataClassesDataContext dataBase = new Basic_ShortcutDataClassesDataContext())
            {
                // Names are sorted in the query, then duplicates are removed in memory, giving one
                // entry per template.
                return (from s in dataBase.Basic_ShortcutTemplate orderby s.TName select s.TName).ToArray().Distinct().ToArray();
            }
        }


        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return tmpTemplateName; }
            private set { tmpTemplateName = value; }
        }

        /// <summary>
        /// 快捷菜单列表
        /// </summary>
        public IEnumerable<Shortcut> Shortcuts
        {
            get
            {
                // The live list is exposed, so entries later added or removed through Add and
                // Remove show up here.
                return tmpShortcuts.AsEnumerable<Shortcut>();
            }
        }

        /// <summary>
        /// 添加一个快捷菜单子项
        /// </summary>
        /// <param name="shortcut">快捷菜单子项</param>
        /// <returns>快捷菜单子项</returns>
        public Shortcut Add(Shortcut shortcut)
        {
            // A fresh Shortcut is built and only AppID, ICON, Name and Order are copied. The list
            // holds this copy, not the argument, so callers should keep the returned object, for
            // example to pass to Remove.
            Shortcut tmpShortcut = new Shortcut();
            tmpShortcut.AppID = shortcut.AppID;
            tmpShortcut.ICON = shortcut.ICON;
            tmpShortcut.Name = shortcut.Name;
            tmpShortcut.Order = shortcut.Order;
            tmpShortcuts.Add(tmpShortcut);
            return tmpShortcut;
        }

        /// <summary>
        /// 删除一个快捷菜单子项
        /// </summary>
        /// <param name="shortcut">快捷菜单子项</param>
        public void Remove(Shortcut shortcut)
        {
            tmpShortcuts.Remove(shortcut);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // Orders are first compacted to 1..n while keeping their current sequence: entries
            // with orders 5, 2 and 9 become 2, 1 and 3.
            int Order = 1;
            Shortcut tmpShortcut;
            foreach(Shortcut s in tmpShortcuts.OrderBy(s => s.Order))
            {
                tmpShortcut = s;
                tmpShortcut.Order = Order;
                Order++;
            }

            using (Basic_ShortcutDataClassesDataContext dataBase = new Basic_ShortcutDataClassesDataContext())
            {
                Guid[] tmpGUID = tmpShortcuts.Select(s => s.GUID).ToArray();
                // Stored rows of this template whose TID is no longer in the list are queued for
                // deletion.
                dataBase.Basic_ShortcutTemplate.DeleteAllOnSubmit(
                    from s in dataBase.Basic_ShortcutTemplate where !tmpGUID.Contains(s.TID) && s.TName.Equals(Name) select s);
                Basic_ShortcutTemplate[] tmpSetting = (from s in dataBase.Basic_ShortcutTemplate where s.TName.Equals(Name) orderby s.SOrder select s).ToArray();
                foreach (Basic_ShortcutTemplate tmpBasic_ShortcutTemplate in tmpSetting.Where(s => tmpGUID.Contains(s.TID)))
                {
                    tmpShortcut = tmpShortcuts.Where(s => s.GUID.Equals(tmpBasic_ShortcutTemplate.TID)).FirstOrDefault();
                    tmpBasic_ShortcutTemplate.SName = tmpShortcut.Name;
                    tmpBasic_ShortcutTemplate.SICON = tmpShortcut.ICON;
                    tmpBasic_ShortcutTemplate.SOrder = tmpShortcut.Order;
                    tmpBasic_ShortcutTemplate.SAppID = tmpShortcut.AppID;
                }
                // tmpGUID is reused to hold the TIDs already stored under this name, so the next
                // loop inserts only list entries that have no row yet.
                tmpGUID = tmpSetting.Select(s => s.TID).ToArray();
                foreach (Shortcut s in tmpShortcuts.Where(s => !tmpGUID.Contains(s.GUID)))
                {
                    tmpShortcut = s;
                    dataBase.Basic_ShortcutTemplate.InsertOnSubmit(new Basic_ShortcutTemplate()
                    {
                        TID = tmpShortcut.GUID,
                        SAppID = tmpShortcut.AppID,
                        SICON = tmpShortcut.ICON,
                        SName = tmpShortcut.Name,
                        SOrder = tmpShortcut.Order,
                        TName = Name
                    });
                }
                dataBase.SubmitChanges();
            }
        }
    }
}
