/*
 * Maps rows of dbo.JALSALIA_Dictionary to dictionary items that form a tree through ParentID, and
 * renders an item's subtree as XML. ToXElement reads the whole table once in a short-lived context
 * and then recurses in memory over that list, so the whole tree comes from a single query.
 * GetRootItems returns the items that have no parent, ordered by Sort.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.Dictionary
{
    /// <summary>
    /// 数据字典项，子项挂在父项之下。
    /// </summary>
    [Table(Name = "dbo.JALSALIA_Dictionary")]
    public class Item
    {
        [Column(IsPrimaryKey = true)]
        public Guid ID { get; internal set; }
        [Column]
        internal Guid? ParentID { get; set; }
        [Column]
        internal string Code { get; set; }
        [Column]
        internal string Title { get; set; }
        [Column]
        internal string Value { get; set; }
        [Column]
        internal int Sort { get; set; }

        /// <summary>
        /// 字典项及其全部子项的 XML（Item 元素，属性 ID、Code、Title、Value）。
        /// </summary>
        public XElement ToXElement()
        {
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                return ToXElement(db.GetTable<Item>().ToList());
            }
        }

        private XElement ToXElement(List<Item> items)
        {
            // Children are the rows whose ParentID equals this ID, ordered by Sort, and null Code,
            // Title or Value become empty attributes. For example, a root whose children have Sort
            // 2 and Sort 1 emits the Sort 1 child first.
            return new XElement("Item",
                new XAttribute("ID", ID),
                new XAttribute("Code", Code ?? string.Empty),
                new XAttribute("Title", Title ?? string.Empty),
                new XAttribute("Value", Value ?? string.Empty),
                items.Where(p => p.ParentID == ID).OrderBy(p => p.Sort).Select(p => p.ToXElement(items)));
        }
    }

    public static class Instance
    {
        /// <summary>
        /// 获取顶层字典项。
        /// </summary>
        public static IEnumerable<Item> GetRootItems()
        {
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                // ToList runs the query before the using block disposes the context.
                return db.GetTable<Item>().Where(p => p.ParentID == null).OrderBy(p => p.Sort).ToList();
            }
        }
    }
}
