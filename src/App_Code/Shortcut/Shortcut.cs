/*
 * Represents a shortcut menu item that is either new, with a fresh Guid, or copied from a user's
 * stored shortcut or from a template. Both copying constructors pass their differently named
 * columns to one private constructor, which assigns all five values.
 */
using System;

namespace Basic_Shortcut
{
    /// <summary>
    /// 快捷菜单子项
    /// </summary>
    public class Shortcut
    {
        /// <summary>
        /// 新的快捷菜单子项
        /// </summary>
        public Shortcut()
        {
            // Only the GUID is set here. AppID stays Guid.Empty, Order stays 0, and ICON and Name
            // stay null.
            GUID = Guid.NewGuid();
        }

        /// <summary>
        /// 用户的快捷菜单子项
        /// </summary>
        public Shortcut(Basic_Shortcut shortcut) : this(shortcut.SID, shortcut.AppID, shortcut.Icon, shortcut.Name, shortcut.Order) { }

        /// <summary>
        /// 模板的快捷菜单子项
        /// </summary>
        public Shortcut(Basic_ShortcutTemplate shortcut) : this(shortcut.TID, shortcut.SAppID, shortcut.SICON, shortcut.SName, shortcut.SOrder) { }

        private Shortcut(Guid guid, Guid appID, string icon, string name, int order)
        {
            GUID = guid;
            AppID = appID;
            ICON = icon;
            Name = name;
            Order = order;
        }

        /// <summary>
        /// Read-only outside the class. For a template-based item it is the template's TID, and for
        /// a user-based item it is the stored SID.
        /// </summary>
        public Guid GUID { get; private set; }
        public Guid AppID { get; set; }
        public string ICON { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
    }
}
