/*
 * Works on an evaluation model tree stored as parent/child rows in E_ModelItem_BOM. GetRootId
 * climbs those rows to a top node. CopyExamineNode clones a model and its subtree into one batch
 * of SQL text. New items get fresh GUIDs and Status 0, the old items are set to -1, and active
 * task templates are copied onto the new IDs while the old ones are retired. The recursive helper
 * shares the data context, the SQL builder, the template list and the old-to-new ID dictionary.
 * That dictionary is both the returned mapping and where each level finds its parent's new ID. The
 * SQL runs once, after all reads finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JALSALIA.Applications.Evaluation
{
    public class EModelHelper
    {
        /// <summary>
        /// The protected constructor blocks outside instantiation; every member is static.
        /// </summary>
        protected EModelHelper()
        {
        }

        /// <summary>
        /// 获取指定层级的顶层ID，找不到则返回原ID
        /// </summary>
        /// <param name="itemID">目标层级ID。</param>
        /// <returns>顶层ID。</returns>
        public static Guid GetRootId(Guid itemID)
        {
            Guid result = itemID;

            using (var db = new EvaluationDataClassesDataContext())
            {
                // Rows are only read here, so change tracking is off.
                db.ObjectTrackingEnabled = false;

                var deptId = itemID;
                E_ModelItem_BOM parentNode = null;

                // Each pass looks up the BOM row naming the current ID as a child. With no row, or
                // a row whose parent is Guid.Empty, the current ID is the top. For example, with C
                // under B, B under A, and A's row parent Guid.Empty, the result is A. An itemID
                // with no row comes back unchanged, and Guid.Empty skips the loop.
                while (deptId != Guid.Empty)
                {
                    parentNode = db.E_ModelItem_BOM.Where(d => d.ChildID.Equals(deptId)).FirstOrDefault();
                    if (parentNode == null)
                    {
                        result = deptId;
                        break;
                    }

                    if (parentNode.ParentID.Equals(Guid.Empty))
                    {
                        result = deptId;
                        break;
                    }

                    deptId = parentNode.ParentID;
                }
            }

            return result;
        }

        /// <summary>
        /// 复制模型及其子节点，返回原ID到新ID的对应关系。
        /// </summary>
        /// <param name="rootID">模型ID。</param>
        /// <returns>原ID与新ID的对应关系。</returns>
        public static Dictionary<Guid, Guid> CopyExamineNode(Guid rootID)
        {
            var result = new Dictionary<Guid, Guid>();
            var sqlBuilder = new StringBuilder();

            using (var db = new EvaluationDataClassesDataContext())
            {
                db.ObjectTrackingEnabled = false;

                var currModelID = rootID;

                //建立一个新的评估模型
                var newModelID = Guid.Empty;
                // The root's own BOM row is kept so the copy can hang under the same parent with
                // the same Index.
                var bom = db.E_ModelItem_BOM.Where(d => d.ChildID.Equals(currModelID)).FirstOrDefault();

                // All Status 1 templates are loaded once and passed down, so the recursion never
                // queries them per node.
                var linkTasks = db.E_TaskTemplate.Where(d => d.Status.Equals(1)).ToList();
                var linkIDList = linkTasks.Select(d => d.Model_ID).Distinct().ToList();

                var model = db.E_ModelItem.Where(d => d.ItemID.Equals(currModelID)).FirstOrDefault();
                // If the model does not exist, nothing is appended, no SQL runs and an empty
                // dictionary is returned.
                if (model != null)
                {
                    newModelID = Guid.NewGuid();
                    sqlBuilder.AppendFormat(
                        "Insert Into E_ModelItem(ItemID,ItemName,Comment,Create_MemID,Create_DateTime,Code,value_compute_model_id,Status) Values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',0)\n",
                        newModelID.ToString().ToLower(),
                        Share.CleanUpStrWriteBase(model.ItemName),
                        Share.CleanUpStrWriteBase(model.Comment),
                        model.Create_MemID.ToString(),
                        model.Create_DateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        Share.CleanUpStrWriteBase(model.Code),
                        model.value_compute_model_id.ToString());

                    if (bom != null)
                    {
                        sqlBuilder.AppendFormat(
                            "Insert Into E_ModelItem_BOM(ParentID,ChildID,[Index]) Values('{0}','{1}',{2})\n",
                            bom.ParentID.ToString(),
                            newModelID.ToString(),
                            bom.Index.ToString());
                    }
                    else
                    {
                        // A model with no BOM row gets its copy registered as top level, with
                        // parent Guid.Empty and Index 0.
                        sqlBuilder.AppendFormat(
                            "Insert Into E_ModelItem_BOM(ParentID,ChildID,[Index]) Values('{0}','{1}',{2})\n",
                            Guid.Empty.ToString(),
                            newModelID.ToString(),
                            "0");
                    }

                    // The original stays in place but is set to Status -1 in the same batch; the
                    // copy is inserted with Status 0.
                    sqlBuilder.AppendFormat(
                        "Update E_ModelItem Set Status=-1 Where ItemID='{0}'\n",
                        currModelID.ToString());

                    // Each active template of the old model is re-inserted with a new ID and
                    // Status 0 against the new model. Then the old model's Status 1 templates are
                    // set to -1.
                    if (linkIDList.Contains(currModelID))
                    {
                        foreach (var link in linkTasks.Where(d => d.Model_ID.Equals(currModelID)))
                        {
                            sqlBuilder.AppendFormat(
                                "Insert Into E_TaskTemplate(ID,Name,Type,Model_ID,Status,Objects,Comment,is_Expand) Values('{0}','{1}',{2},'{3}',0,'{4}','{5}',{6})\n",
                                Guid.NewGuid().ToString(),
                                Share.CleanUpStrWriteBase(link.Name),
                                link.Type.ToString(),
                                newModelID.ToString(),
                                Share.CleanUpStrWriteBase(link.Objects),
                                Share.CleanUpStrWriteBase(link.Comment),
                                (link.is_Expand) ? "1" : "0");
                        }

                        sqlBuilder.AppendFormat(
                            "Update E_TaskTemplate Set Status=-1 Where Model_ID='{0}' and Status=1\n",
                            currModelID.ToString());
                    }

                    // This entry must exist before recursing, because CopyChildExamineNode returns
                    // at once for a parent missing from the dictionary and reads the parent's new
                    // ID from it.
                    result.Add(currModelID, newModelID);

                    // 拷贝子节点
                    CopyChildExamineNode(currModelID, db, sqlBuilder, linkTasks, linkIDList, result);
                }
            }

            // The batch runs as one string after the data context is disposed; nothing in this
            // method runs SQL earlier.
            if (sqlBuilder.Length > 0)
            {
                Extensions.DBCommon.Instance.exeSQL(sqlBuilder.ToString());
            }

            return result;
        }

        /// <summary>
        /// 拷贝模型节点
        /// </summary>
        private static void CopyChildExamineNode(Guid deptID, EvaluationDataClassesDataContext db, StringBuilder strSQLBuilder, List<E_TaskTemplate> taskTempList, List<Guid> taskTempIDList, Dictionary<Guid, Guid> result)
        {
            // A parent never entered in result has no new ID to attach children to, so that branch
            // is skipped.
            if (!result.ContainsKey(deptID))
            {
                return;
            }

            // 上一层的新ID
            var taskID = result[deptID];
            var newTaskID = Guid.Empty;

            // The inner join drops BOM rows whose child has no E_ModelItem row, so such children
            // and their subtrees are not copied.
            var childList = db.E_ModelItem_BOM
                .Where(d => d.ParentID.Equals(deptID))
                .Join(db.E_ModelItem,
                    p => p.ChildID,
                    o => o.ItemID,
                    (p, o) => new
                    {
                        p.Index,
                        o.ItemID,
                        o.ItemName,
                        o.Code,
                        o.Comment,
                        o.Create_DateTime,
                        o.Create_MemID,
                        o.Status,
                        o.value_compute_model_id,
                    })
                .ToList();

            foreach (var childItem in childList)
            {
                newTaskID = Guid.NewGuid();

                strSQLBuilder.AppendFormat(
                    "Insert Into E_ModelItem(ItemID,ItemName,Comment,Create_MemID,Create_DateTime,Code,value_compute_model_id,Status) Values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',0)\n",
                    newTaskID.ToString().ToLower(),
                    Share.CleanUpStrWriteBase(childItem.ItemName),
                    Share.CleanUpStrWriteBase(childItem.Comment),
                    childItem.Create_MemID.ToString(),
                    childItem.Create_DateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    Share.CleanUpStrWriteBase(childItem.Code),
                    childItem.value_compute_model_id.ToString());

                // The copy is attached to the parent's new ID with the original Index, so sibling
                // order carries over.
                strSQLBuilder.AppendFormat(
                    "Insert Into E_ModelItem_BOM(ParentID,ChildID,[Index]) Values('{0}','{1}',{2})\n",
                    taskID.ToString(),
                    newTaskID.ToString(),
                    childItem.Index.ToString());

                strSQLBuilder.AppendFormat(
                    "Update E_ModelItem Set Status=-1 Where ItemID='{0}'\n",
                    childItem.ItemID.ToString());

                if (taskTempIDList.Contains(childItem.ItemID))
                {
                    foreach (var link in taskTempList.Where(d => d.Model_ID.Equals(childItem.ItemID)))
                    {
                        strSQLBuilder.AppendFormat(
                            "Insert Into E_TaskTemplate(ID,Name,Type,Model_ID,Status,Objects,Comment,is_Expand) Values('{0}','{1}',{2},'{3}',0,'{4}','{5}',{6})\n",
                            Guid.NewGuid().ToString(),
                            Share.CleanUpStrWriteBase(link.Name),
                            link.Type.ToString(),
                            newTaskID.ToString(),
                            Share.CleanUpStrWriteBase(link.Objects),
                            Share.CleanUpStrWriteBase(link.Comment),
                            (link.is_Expand) ? "1" : "0");
                    }

                    strSQLBuilder.AppendFormat(
                        "Update E_TaskTemplate Set Status=-1 Where Model_ID='{0}' and Status=1\n",
                        childItem.ItemID.ToString());
                }

                // Dictionary.Add throws if the same item ID is reached twice in the subtree, for
                // example one child under two copied parents.
                result.Add(childItem.ItemID, newTaskID);

                // 递归添加子节点
                CopyChildExamineNode(childItem.ItemID, db, strSQLBuilder, taskTempList, taskTempIDList, result);
            }
        }
    }
}
