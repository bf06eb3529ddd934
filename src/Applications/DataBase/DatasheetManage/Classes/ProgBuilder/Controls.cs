/*
 * Preset HtmlControl types for table, row, cell, link, image and button tags; Table fixes its id,
 * name and layout attributes, and the two row types set class Head or List. Constructors that take
 * a dictionary keep that same dictionary and add their attributes to it. The caller therefore sees
 * the additions, and the dictionary must not already hold those keys, because Dictionary.Add
 * throws on a duplicate.
 */
using System.Collections.Generic;

namespace ProgBuilder
{
    public class Table : HtmlControl
    {
        public Table(string id)
            : base("table")
        {
            // id is written both as id and as name, so the table can be found by either.
            Attributes.Add("id", id);
            Attributes.Add("name", id);
            Attributes.Add("align", "center");
            Attributes.Add("width", "95%");
            Attributes.Add("border", "0");
            Attributes.Add("cellspacing", "1");
            Attributes.Add("cellpadding", "1");
            Attributes.Add("class", "Border");
        }
        /// <summary>
        /// The passed dictionary becomes this.Attributes; adding id, name, align, width, border,
        /// cellspacing, cellpadding or class throws ArgumentException if the caller already set
        /// that key.
        /// </summary>
        public Table(string id, Dictionary<string, string> Attributes) :
            base("table", Attributes)
        {
            this.Attributes.Add("id", id);
            this.Attributes.Add("name", id);
            this.Attributes.Add("align", "center");
            this.Attributes.Add("width", "95%");
            this.Attributes.Add("border", "0");
            this.Attributes.Add("cellspacing", "1");
            this.Attributes.Add("cellpadding", "1");
            this.Attributes.Add("class", "Border");
        }
    }
    public class TableHeadRow : HtmlControl
    {
        public TableHeadRow()
            : base("tr")
        {
            Attributes.Add("class", "Head");
        }
        /// <summary>
        /// As with Table, a caller-supplied class key makes the added class throw.
        /// </summary>
        public TableHeadRow(Dictionary<string, string> Attributes)
            : base("tr", Attributes)
        {
            this.Attributes.Add("class", "Head");
        }
    }
    public class TableDataRow : HtmlControl
    {
        public TableDataRow()
            : base("tr")
        {
            Attributes.Add("class", "List");
        }
        public TableDataRow(Dictionary<string, string> Attributes)
            : base("tr", Attributes)
        {
            this.Attributes.Add("class", "List");
        }
    }
    public class TableCell : HtmlControl
    {
        public TableCell() : base("td") { }
        public TableCell(Dictionary<string, string> Attributes) :
            base("td", Attributes) { }
    }
    public class Href : HtmlControl
    {
        public Href() : base("a") { }
        public Href(Dictionary<string, string> Attributes) :
            base("a", Attributes) { }
    }
    public class Img : HtmlControl
    {
        public Img() : base("img") { }
        public Img(Dictionary<string, string> Attributes) :
            base("img", Attributes) { }
    }
    public class Button : HtmlControl
    {
        public Button() : base("button") { }
        public Button(Dictionary<string, string> Attributes) :
            base("button", Attributes) { }
    }
}
