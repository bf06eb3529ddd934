/*
 * Keeps a static XML snapshot of every program returned by
 * JALSALIA.ProgramLibrary.Instance.GetPrograms(). The snapshot is built when the class initializes
 * and rebuilt whenever an insert, update or delete event is raised through the On...EventHandler
 * methods. The static constructor subscribes the class's own refresh handlers before any outside
 * code can touch the events, so those handlers run first and later subscribers see the refreshed
 * snapshot. Programs hands out a parsed copy rather than the cached element.
 */
using System;
using System.Xml.Linq;

namespace JALSALIA.Extensions
{
    public static class ProgramLibrary
    {
        public static bool Initialize = false;
        public class UpdateEventArgs : EventArgs
        {
            public UpdateEventArgs(JALSALIA.ProgramLibrary.Program program, XElement oldprogram)
            {
                Program = program;
                OldProgram = oldprogram;
            }
            public JALSALIA.ProgramLibrary.Program Program { get; private set; }
            public XElement OldProgram{ get; private set; }
        }
        public class DeleteEventArgs : EventArgs
        {
            public DeleteEventArgs(XElement program)
            {
                Program = program;
            }
            public XElement Program { get; private set; }
        }
        public class InsertEventArgs : EventArgs
        {
            public InsertEventArgs(JALSALIA.ProgramLibrary.Program program)
            {
                Program = program;
            }
            public JALSALIA.ProgramLibrary.Program Program { get; private set; }
        }

        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
        public delegate void InsertEventHandler(object sender, InsertEventArgs e);
        public static event UpdateEventHandler OnUpdate;
        public static event DeleteEventHandler OnDelete;
        public static event InsertEventHandler OnInsert;

        public static void OnUpdateEventHandler(UpdateEventArgs e)
        {
            // The sender passed is the Type object of Instance, not an object instance. Handlers
            // that need the changed program must read it from the event args.
            if (OnUpdate != null) OnUpdate(typeof(JALSALIA.ProgramLibrary.Instance), e);
        }

        public static void OnDeleteEventHandler(DeleteEventArgs e)
        {
            if (OnDelete != null) OnDelete(typeof(JALSALIA.ProgramLibrary.Instance), e);
        }

        public static void OnInsertEventHandler(InsertEventArgs e)
        {
            if (OnInsert != null) OnInsert(typeof(JALSALIA.ProgramLibrary.Instance), e);
        }

        /// <summary>
        /// Any access to a static member runs this first, so the snapshot exists before Programs
        /// can be read. An exception from GetPrograms here makes later uses of the type throw
        /// TypeInitializationException.
        /// </summary>
        static ProgramLibrary()//静态构造函数,主要是实现.net底层的编译器检测类是否被使用而进行的初始化动作
        {
            UpdateData();

            OnDelete += new DeleteEventHandler(ProgramLibrary_OnDelete);
            OnInsert += new InsertEventHandler(ProgramLibrary_OnInsert);
            OnUpdate += new UpdateEventHandler(ProgramLibrary_OnUpdate);
        }


        /// <summary>
        /// The event args are ignored, and the whole snapshot is rebuilt rather than patched. All
        /// three handlers do the same thing.
        /// </summary>
        static void ProgramLibrary_OnUpdate(object sender, UpdateEventArgs e)
        {
            UpdateData();
        }

        static void ProgramLibrary_OnInsert(object sender, ProgramLibrary.InsertEventArgs e)
        {
            UpdateData();
        }

        static void ProgramLibrary_OnDelete(object sender, ProgramLibrary.DeleteEventArgs e)
        {
            UpdateData();
        }

        static void UpdateData()
        {
            // Assigns a fresh root element instead of clearing the old one, so elements already
            // handed out are not affected.
            _Programs = new XElement("Programs");

            JALSALIA.ProgramLibrary.Program program = null;
            var programs = JALSALIA.ProgramLibrary.Instance.GetPrograms();
            for (int i = 0; i < programs.Length; i++)
            {
                program = programs[i];
                _Programs.Add(program.ToXElement());
            }
        }
        private static XElement _Programs;
        public static XElement Programs
        {
            get
            {
                // Serializing and reparsing yields an independent deep copy. Edits by callers
                // never reach the cache, at the cost of a full round trip on each read.
                return XElement.Parse(_Programs.ToString());
            }

        }


    }
}
