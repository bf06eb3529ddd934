/*
 * Keeps each person's stored shortcuts in line with the applications they may use, and saves edits
 * to them. GetPersonnelShortcut is the only way to build an instance. It works out the allowed
 * application IDs from the member and application XML, deletes the person's rows for other
 * applications, and loads the rest into a list in memory. Add and Remove change only that list.
 * Update renumbers the list and writes it back, matching rows by GUID, in one submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using JALSALIA;
using JALSALIA.Members;
namespace Basic_Shortcut
{
    public class PersonnelShortcut
    {
        /// <summary>
        /// Filled only by GetPersonnelShortcut, which the private constructor makes the sole way to
        /// create an instance, so it is never null on an instance.
        /// </summary>
        List<Shortcut> tmpShortcuts;
        private PersonnelShortcut() { }
        public static PersonnelShortcut GetPersonnelShortcut(Personnel personnel)
        {
            // IDs of the person's own node and every ancestor in the member tree, so applications
            // granted to a department or station above the person count too.
            var tmpMemberList = JALSALIA.Extensions.Member.Members.DescendantsAndSelf(personnel.Type.ToString()).Where(m => m.Attribute("ID").Value == personnel.ID.ToString())
                .AncestorsAndSelf().Distinct().Select(m => m.Attribute("ID").Value).ToArray();
            var Applications = JALSALIA.Extensions.MemberApplication.Application;
            var tmpApplication = Applications.Elements("Dept").Where(d => tmpMemberList.Contains(d.Attribute("ID").Value)).DescendantsAndSelf("Application").Select(a => a.Attribute("ID").Value).ToList();
            tmpApplication.AddRange(Applications.Elements("Station").Where(s => tmpMemberList.Contains(s.Attribute("ID").Value)).DescendantsAndSelf("Application").Select(a => a.Attribute("ID").Value));
            // Applications under any Personnel element are added with no ID filter.
            tmpApplication.AddRange(Applications.Elements("Personnel").DescendantsAndSelf("Application").Select(a => a.Attribute("ID").Value));
            var tmpAppID = Share.ID.GetIdArrayByStringArray(tmpApplication.ToArray());
            PersonnelShortcut tmpPersonnelShortcut = new PersonnelShortcut();
            tmpPersonnelShortcut.Personnel = personnel;
            using (Basic_ShortcutDataClassesDataContext dc = new Basic_ShortcutDataClassesDataContext())
            {
                // Rows for applications no longer allowed are deleted and submitted before
                // loading, so the returned list holds only permitted shortcuts.
                dc.Basic_Shortcut.DeleteAllOnSubmit(dc.Basic_Shortcut.Where(s => s.UserID.Equals(tmpPersonnelShortcut.Personnel.ID) && !tmpAppID.Contains(s.AppID)));
                dc.SubmitChanges();
                tmpPersonnelShortcut.tmpShortcuts = dc.Basic_Shortcut.Where(s => s.UserID.Equals(tmpPersonnelShortcut.Personnel.ID)).OrderBy(s => s.Order).Select(s => new Shortcut(s)).ToList();
                return tmpPersonnelShortcut;
            }
        }
        public static void DeletePersonnel(Guid personnelID)
        {
            using (Basic_ShortcutDataClassesDataContext dc = new Basic_ShortcutDataClassesDataContext())
            {
                dc.Basic_Shortcut.DeleteAllOnSubmit(dc.Basic_Shortcut.Where(s => s.UserID.Equals(personnelID)));
                dc.SubmitChanges();
            }
        }
        public Personnel Personnel { get; private set; }
        public IEnumerable<Shortcut> Shortcuts
        {
            get { return tmpShortcuts.AsEnumerable(); }
        }
        public Shortcut Add(Shortcut shortcut)
        {
            // A new copy is stored rather than the argument itself, so give the returned object to
            // Remove.
            Shortcut tmpShortcut = new Shortcut();
            tmpShortcut.AppID = shortcut.AppID;
            tmpShortcut.ICON = shortcut.ICON;
            tmpShortcut.Name = shortcut.Name; 
            tmpShortcut.Order = shortcut.Order;
            tmpShortcuts.Add(tmpShortcut);
            return tmpShortcut;
        }
        public void Remove(Shortcut shortcut)
        {
            // Changes only the list; the database is untouched until Update.
            tmpShortcuts.Remove(shortcut);
        }
        public void Update()
        {
            // Renumbers from 1 by current Order with no gaps, e.g. orders 5, 2, 9 become 2, 1, 3.
            int tmpOrder = 1;
            foreach (Shortcut s in tmpShortcuts.OrderBy(s => s.Order))
            {
                s.Order = tmpOrder;
                tmpOrder++;
            }
            using (Basic_ShortcutDataClassesDataContext dc = new Basic_ShortcutDataClassesDataContext())
            {
                var tmpGUID = tmpShortcuts.Select(s => s.GUID).ToArray();
                // Rows of this person whose SID is not among the list's GUIDs are queued for
                // deletion.
                dc.Basic_Shortcut.DeleteAllOnSubmit(dc.Basic_Shortcut.Where(s => !tmpGUID.Contains(s.SID) && s.UserID.Equals(this.Personnel.ID)));
                // Nothing is submitted yet, so this still returns the rows queued for deletion;
                // the Where below skips them.
                Basic_Shortcut[] tmpBasic_Shortcuts = dc.Basic_Shortcut.Where(s => s.UserID.Equals(this.Personnel.ID)).OrderBy(s => s.Order).ToArray();
                foreach (Basic_Shortcut tmpBasic_Shortcut in tmpBasic_Shortcuts.Where(s => tmpGUID.Contains(s.SID)))
                {
                    var tmpShortcut=tmpShortcuts.Where(s => s.GUID.Equals(tmpBasic_Shortcut.SID)).FirstOrDefault();
                    tmpBasic_Shortcut.Name = tmpShortcut.Name; 
                    tmpBasic_Shortcut.Icon = tmpShortcut.ICON;
                    tmpBasic_Shortcut.Order = tmpShortcut.Order;
                    tmpBasic_Shortcut.AppID = tmpShortcut.AppID; 
                }
                // A list GUID not found among the stored SIDs is new and gets inserted. Deletes,
                // edits and inserts all go in the single SubmitChanges below.
                tmpGUID = tmpBasic_Shortcuts.Select(s => s.SID).ToArray();
                foreach (Shortcut s in tmpShortcuts.Where(s => !tmpGUID.Contains(s.GUID)))
                {
                    dc.Basic_Shortcut.InsertOnSubmit(new Basic_Shortcut { SID = s.GUID, AppID = s.AppID, Icon = s.ICON, Name = s.Name, Order = s.Order, UserID=this.Personnel.ID });
                }
                dc.SubmitChanges();
            }
        }
    }
}
