/*
 * Keeps an XML copy of the dictionary tree from JALSALIA.Dictionary.Instance and updates it when
 * one of three static events is raised. The static constructor loads one element per root item
 * under a Dictionary element, then subscribes its own handlers. The OnXxxEventHandler methods
 * raise the events with typeof(Instance) as sender. The cache handlers rebuild the element of the
 * changed item on update, or of the parent item on insert and delete. Readers get a detached copy
 * through Items.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.Extensions
{
    public static class Dictionary
    {
        #region 事件变量
        public static event UpdateEventHandler OnUpdate;
        public static event DeleteEventHandler OnDelete;
        public static event InsertEventHandler OnInsert;
        #endregion
        #region 方法
        /// <summary>
        /// The sender is the Type object of Instance rather than an object instance. The null check
        /// only skips the raise when no handler is attached.
        /// </summary>
        public static void OnUpdateEventHandler(UpdateEventArgs e)
        {
            if (OnUpdate != null)
                OnUpdate(typeof(JALSALIA.Dictionary.Instance), e);
        }
        /// <summary>
        /// The cache handler reads only ParentItem here, while the deleted entry, passed as an
        /// XElement, is there for other subscribers.
        /// </summary>
        public static void OnDeleteEventHandler(DeleteEventArgs e)
        {
            if (OnDelete != null)
                OnDelete(typeof(JALSALIA.Dictionary.Instance), e);
        }
        public static void OnInsertEventHandler(InsertEventArgs e)
        {
            if (OnInsert != null)
                OnInsert(typeof(JALSALIA.Dictionary.Instance), e);
        }
        #endregion
        #region 初始加载选项
        /// <summary>
        /// This runs once, on first use of the type, before any event can be raised through these
        /// methods. Loading the roots before subscribing means the handlers always work against a
        /// filled tree.
        /// </summary>
        static Dictionary()
        {
            foreach (JALSALIA.Dictionary.Item item in JALSALIA.Dictionary.Instance.GetRootItems())
            {
                // Each root becomes a direct child of the Dictionary element, and anything nested
                // inside its XML is still found later because UpdateData searches with
                // Descendants.
                _Items.Add(item.ToXElement());
            }
            OnDelete += new DeleteEventHandler(Dictionary_OnDelete);
            OnInsert += new InsertEventHandler(Dictionary_OnInsert);
            OnUpdate += new UpdateEventHandler(Dictionary_OnUpdate);
        }
        private static void Dictionary_OnUpdate(object sender, UpdateEventArgs e)
        {
            UpdateData(e.Item);
        }
        private static void Dictionary_OnInsert(object sender, InsertEventArgs e)
        {
            // The parent is refreshed instead of the new item, because the new item has no element
            // in the cache yet that could match by ID.
            UpdateData(e.ParentItem);
        }
        private static void Dictionary_OnDelete(object sender, DeleteEventArgs e)
        {
            UpdateData(e.ParentItem);
        }
        #endregion
        #region 事件参数
        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
        public class UpdateEventArgs : EventArgs
        {
            #region 构造函数
            /// <summary>
            /// OldItem holds the entry as XML before the change, while Item is the changed item;
            /// the cache handler reads only Item.
            /// </summary>
            public UpdateEventArgs(JALSALIA.Dictionary.Item item, XElement oldItem)
            {
                this.Item = item;
                this.OldItem = oldItem;
            }
            #endregion

            #region 属性
            private JALSALIA.Dictionary.Item _item;
            public JALSALIA.Dictionary.Item Item
            {
                get
                {
                    return _item;
                }
                private set
                {
                    _item = value;
                }
            }
            private XElement _oldItem;
            public XElement OldItem
            {
                get
                {
                    return _oldItem;
                }
                private set
                {
                    _oldItem = value;
                }
            }
            #endregion

        }
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
        public class DeleteEventArgs : EventArgs
        {
            #region 构造函数
            public DeleteEventArgs(XElement item, JALSALIA.Dictionary.Item parentItem)
            {
                this.Item = item;
                this.ParentItem = parentItem;
            }
            #endregion

            #region 属性
            private XElement _item;
            public XElement Item
            {
                get
                {
                    return _item;
                }
                private set
                {
                    _item = value;
                }
            }
            private JALSALIA.Dictionary.Item _parentItem;
            public JALSALIA.Dictionary.Item ParentItem
            {
                get
                {
                    return _parentItem;
                }
                private set
                {
                    _parentItem = value;
                }
            }
            #endregion

        }
        public delegate void InsertEventHandler(object sender, InsertEventArgs e);
        public class InsertEventArgs : EventArgs
        {
            #region 构造函数
            public InsertEventArgs(JALSALIA.Dictionary.Item item, JALSALIA.Dictionary.Item parentItem)
            {
                this.Item = item;
                this.ParentItem = parentItem;
            }
            #endregion

            #region 属性
            private JALSALIA.Dictionary.Item _item;
            public JALSALIA.Dictionary.Item Item
            {
                get
                {
                    return _item;
                }
                private set
                {
                    _item = value;
                }
            }
            private JALSALIA.Dictionary.Item _parentItem;
            public JALSALIA.Dictionary.Item ParentItem
            {
                get
                {
                    return _parentItem;
                }
                private set
                {
                    _parentItem = value;
                }
            }
            #endregion

        }
        #endregion
        #region 属性
        public static bool Initialize = false;
        /// <summary>
        /// UpdateData expects every descendant named Item to carry an ID attribute, because a
        /// missing one makes its lookup throw.
        /// </summary>
        private static XElement _Items = new XElement("Dictionary");
        public static XElement Items
        {
            get
            {
                // Serializing and parsing again returns a new deep copy on each read, so edits
                // made by callers never reach the cache.
                return XElement.Parse(_Items.ToString());
            }
        }
        private static void UpdateData(JALSALIA.Dictionary.Item item)
        {
            // The lookup compares the ID attribute text with item.ID.ToString() and takes the
            // first match in document order. For example, ID 42 matches ID="42" but not ID="042".
            // An item with no element in the cache is ignored.
            XElement settings = _Items.Descendants("Item").Where(d => d.Attribute("ID").Value.Equals(item.ID.ToString())).FirstOrDefault();
            if (settings != null)
            {
                XElement newSettings = item.ToXElement();
                // RemoveAll clears attributes and child nodes but leaves the element where it is
                // under its parent, so its position is kept. The attributes and elements of the
                // new XML are then copied in.
                settings.RemoveAll();
                settings.Add(newSettings.Attributes(), newSettings.Elements());
            }
        }
        #endregion
    }
}
