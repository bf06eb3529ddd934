/*
 * Maps program-library rows of the JALSALIA_Program table through LINQ to SQL and provides read,
 * insert, update and delete. Each write opens its own FrameworkDataContext and commits, and only
 * then raises the matching Extensions.ProgramLibrary event, so a write that throws raises no
 * event. ToXElement gives an XML snapshot of a program, used to pass the old state on update and
 * the deleted state on delete.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.ProgramLibrary
{
    /// <summary>
    /// 程序库中的程序。
    /// </summary>
    [Table(Name = "dbo.JALSALIA_Program")]
    public class Program
    {
        /// <summary>
        /// The only key column; UpdateProgram and DeleteProgram find rows by it.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid ID { get; internal set; }
        [Column]
        public string Code { get; set; }
        [Column]
        public string Title { get; set; }
        [Column]
        public string Explain { get; set; }
        [Column]
        public string URL { get; set; }
        [Column]
        public string Sort { get; set; }
        [Column]
        public string FlowSort { get; set; }
        [Column]
        public string ProgramSort { get; set; }
        [Column]
        public string Manager { get; set; }

        public XElement ToXElement()
        {
            // Each null string becomes an empty attribute, because XAttribute rejects a null
            // value; ID is written as is.
            return new XElement("Program",
                new XAttribute("ID", ID),
                new XAttribute("Code", Code ?? String.Empty),
                new XAttribute("Title", Title ?? String.Empty),
                new XAttribute("Explain", Explain ?? String.Empty),
                new XAttribute("URL", URL ?? String.Empty),
                new XAttribute("Sort", Sort ?? String.Empty),
                new XAttribute("FlowSort", FlowSort ?? String.Empty),
                new XAttribute("ProgramSort", ProgramSort ?? String.Empty),
                new XAttribute("Manager", Manager ?? String.Empty));
        }
    }

    /// <summary>
    /// 程序库，存于应用数据库；每次更改后引发 JALSALIA.Extensions.ProgramLibrary 的事件。
    /// </summary>
    public static class Instance
    {
        public static Program[] GetPrograms()
        {
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                // ToArray runs the query before the using block disposes the context.
                return db.GetTable<Program>().ToArray();
            }
        }

        /// <summary>
        /// 新增程序，并为其分配新的标识。
        /// </summary>
        public static void InsertProgram(Program program)
        {
            // Any ID the caller set is replaced, and it is set before the insert so the event
            // handler receives the stored ID.
            program.ID = Guid.NewGuid();
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                db.GetTable<Program>().InsertOnSubmit(program);
                db.SubmitChanges();
            }
            Extensions.ProgramLibrary.OnInsertEventHandler(new Extensions.ProgramLibrary.InsertEventArgs(program));
        }

        public static void UpdateProgram(Program program)
        {
            Program oldProgram;
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                // Single throws when no row has this ID, so updating a missing program fails
                // before anything is written. The original is read in a separate context because
                // this one now tracks an object with that key, and attaching another object with
                // the same key there would fail.
                oldProgram = db.GetTable<Program>().Single(p => p.ID == program.ID);
            }
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                // Attaching with the original lets LINQ to SQL compare the two objects and write
                // only the columns whose values differ.
                db.GetTable<Program>().Attach(program, oldProgram);
                db.SubmitChanges();
            }
            // Handlers get the new object and the previous state as XML.
            Extensions.ProgramLibrary.OnUpdateEventHandler(new Extensions.ProgramLibrary.UpdateEventArgs(program, oldProgram.ToXElement()));
        }

        public static void DeleteProgram(Program program)
        {
            using (FrameworkDataContext db = new FrameworkDataContext())
            {
                // A raw delete by ID; if no row matches, nothing fails and the delete event is
                // still raised with the passed object's values.
                db.ExecuteCommand("delete from JALSALIA_Program where ID={0}", program.ID);
            }
            Extensions.ProgramLibrary.OnDeleteEventHandler(new Extensions.ProgramLibrary.DeleteEventArgs(program.ToXElement()));
        }
    }
}
