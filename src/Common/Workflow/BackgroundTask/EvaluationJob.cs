/*
 * Scans workflow steps and items for deadline thresholds that have passed, marks each one as
 * handled, logs it and queues text-message reminders or warnings. Two queries share one data
 * context, and every matched threshold appends an update and an insert to one shared SQL buffer.
 * Messages are queued through Send.Append inside the loops. The whole buffer runs as a single
 * batch only after the context is disposed.
 */
using System;
using System.Data.Linq;
using System.Linq;
using Basic_JobSchedulers;
using Applications.Evaluation;
using System.Text;
using Send = Applications.SMS.Send;

namespace JALSALIA.Applications.Evaluation
{
    public class EvaluationJob : Job
    {
        #region IJob 成员
        public override void Execute(JobExecutionContext context)
        {
            // Captured once so that both queries and every per-row check compare against the same
            // instant.
            var now = DateTime.Now;
            StringBuilder sql = new StringBuilder();
            using (MonitorTaskDataClassesDataContext db = new MonitorTaskDataClassesDataContext())
            {
                // The rows are only read here. All changes are written later through the raw SQL
                // batch, not through entity tracking.
                db.ObjectTrackingEnabled = false;//禁止查询跟踪，必须的语句

                // Selects in-process steps (timeStatus 1) where at least one of the three flags is
                // still 1 and its time has passed. The inner join drops steps with no matching
                // item and supplies the title and itemId used in messages.
                var queryInProcess = from s in db.flow_audt_process
                                     where s.timeStatus == 1 && ((s.aheadCmpl.Equals(1) && s.aheadDateTime < now) || (s.yellowCompl.Equals(1) && s.yellowDateTime < now) || (s.redCompl.Equals(1) && s.redDateTime < now))
                                     join p in db.flow_audt_item on s.itemInsId equals p.id
                                     select new { s.itemInsId, s.aheadCmpl, s.aheadDateTime, s.yellowDateTime, s.yellowCompl, s.redDateTime, s.redCompl, s.receiveDept, s.receiveUser, s.stepName, s.id, p.title, p.itemId };

                // Materialized first, so the loop works on an in-memory array while the leader
                // lookups inside it run as separate queries.
                foreach (var item in queryInProcess.ToArray())
                {
                    // The three checks are independent, so one step can cross several thresholds
                    // in one run. Setting a flag to 2 keeps the next run from matching it, because
                    // the query requires 1.
                    if (item.aheadCmpl.Equals(1) && item.aheadDateTime < now)
                    {
                        sql.AppendFormat("update flow_audt_process set aheadCmpl=2 where id={0}\n", item.id.ToString());
                        // Number is "700", a 14-digit timestamp and the unpadded millisecond, so
                        // it is 18 to 20 characters long. Type '1' marks the ahead reminder, '4'
                        // the yellow warning and '5' the red. Single quotes are doubled so the
                        // values stay inside the SQL literals.
                        sql.AppendFormat("insert into flow_audt_watch(number,itemInsId,type,feeInsId,deptId,userId,createTime,reference,content,comment) values('{0}',{1},'{2}',{3},'{4}','{5}',getdate(),'','','')\n", "700" + DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString(), item.itemInsId.ToString(), "1", "0", (item.receiveDept ?? "").Replace("'", "''"), (item.receiveUser ?? "").Replace("'", "''"));

                        //给用户发送快到期提醒
                        Guid receiveUserId;
                        // The reminder is sent only when receiveUser parses as a Guid. The update
                        // and watch row are queued either way.
                        if (Guid.TryParse(item.receiveUser, out receiveUserId))
                            Send.Append(Guid.Empty, receiveUserId, "[" + item.title + "]等待你处理的环节[" + item.stepName + "]快到期，请尽快处理！");
                    }

                    if (item.yellowCompl.Equals(1) && item.yellowDateTime < now)
                    {
                        sql.AppendFormat("update flow_audt_process set yellowCompl=2 where id={0}\n", item.id.ToString());
                        sql.AppendFormat("insert into flow_audt_watch(number,itemInsId,type,feeInsId,deptId,userId,createTime,reference,content,comment) values('{0}',{1},'{2}',{3},'{4}','{5}',getdate(),'','','')\n", "700" + DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString(), item.itemInsId.ToString(), "4", "0", (item.receiveDept ?? "").Replace("'", "''"), (item.receiveUser ?? "").Replace("'", "''"));

                        //给相关领导发送黄牌警告
                        var queryAudtItem = from p in db.audt_item where p.id.Equals(item.itemId) select p.leaderId;
                        // SingleOrDefault yields null when no audt_item row matches, and then no
                        // warning is sent. leaderId holds semicolon-separated ids.
                        string _distributeID = queryAudtItem.SingleOrDefault();
                        if (_distributeID != null)
                        {
                            // Lowercased and split without empty entries, so "A;;B;" becomes ["a",
                            // "b"].
                            string[] splitIDs = _distributeID.ToLower().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            // Each entry must be Guid text. new Guid throws FormatException
                            // otherwise, which ends Execute before the batch runs.
                            foreach (String id in splitIDs)
                                Send.Append(Guid.Empty, new Guid(id), "由您负责的[" + item.title + "]在环节[" + item.stepName + "]上已超过承诺时限，给予黄牌警告，请要求相关责任人尽快处理！");
                        }
                    }

                    // Mirrors the yellow block, with type '5' and the red flag and time.
                    if (item.redCompl.Equals(1) && item.redDateTime < now)
                    {
                        sql.AppendFormat("update flow_audt_process set redCompl=2 where id={0}\n", item.id.ToString());
                        sql.AppendFormat("insert into flow_audt_watch(number,itemInsId,type,feeInsId,deptId,userId,createTime,reference,content,comment) values('{0}',{1},'{2}',{3},'{4}','{5}',getdate(),'','','')\n", "700" + DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString(), item.itemInsId.ToString(), "5", "0", (item.receiveDept ?? "").Replace("'", "''"), (item.receiveUser ?? "").Replace("'", "''"));

                        //给相关领导发送红牌警告
                        var queryAudtItem = from p in db.audt_item where p.id.Equals(item.itemId) select p.leaderId;
                        string _distributeID = queryAudtItem.SingleOrDefault();
                        if (_distributeID != null)
                        {
                            string[] splitIDs = _distributeID.ToLower().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (String id in splitIDs)
                                Send.Append(Guid.Empty, new Guid(id), "由您负责的[" + item.title + "]在环节[" + item.stepName + "]上已超过承诺时限一天，给予红牌警告，请要求相关责任人尽快处理！");
                        }
                    }
                }

                // Only items whose id equals their ownerId are checked. With aheadDayCount 3, a
                // usedDayCount of 3.5 matches yellow and 4.5 matches red. Passed yellow or red
                // times also match while timeStatus is 1.
                var queryPerItem = from s in db.flow_audt_item
                                   where s.id.Equals(s.ownerId) && (s.usedDayCount > (decimal)s.aheadDayCount && s.yellowCompl.Equals(1)
                                   || s.usedDayCount > (decimal)(s.aheadDayCount + 1) && s.redCompl.Equals(1)
                                   || s.timeStatus == 1 && (s.yellowCompl.Equals(1) && s.yellowDateTime < now || s.redCompl.Equals(1) && s.redDateTime < now))
                                   join p in db.audt_item on s.itemId equals p.id
                                   select new { s.id, s.title, s.usedDayCount, s.aheadDayCount, s.yellowCompl, s.yellowDateTime, s.redCompl, s.redDateTime, s.timeStatus, s.receiveDept, p.leaderId };
                foreach (var item in queryPerItem.ToArray())
                {
                    // Re-tests yellow on its own, because a row may have matched the query only
                    // through its red condition.
                    if (item.yellowCompl.Equals(1) && (item.usedDayCount > (decimal)item.aheadDayCount || (item.timeStatus == 1 && item.yellowDateTime < now)))
                    {
                        sql.AppendFormat("update flow_audt_item set yellowCompl=2 where id={0}\n", item.id.ToString());
                        // The item's own id fills itemInsId, the department is lowercased, and
                        // userId is the empty Guid because no single user is targeted.
                        sql.AppendFormat("insert into flow_audt_watch(number,itemInsId,type,feeInsId,deptId,userId,createTime,reference,content,comment) values('{0}',{1},'{2}',{3},'{4}','{5}',getdate(),'','','')\n", "700" + DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString(), item.id.ToString(), "4", "0", item.receiveDept.ToString().ToLower().Replace("'", "''"), (Guid.Empty).ToString());

                        //给相关领导发送黄牌警告
                        if (item.leaderId != null)
                        {
                            string[] splitIDs = item.leaderId.ToLower().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (String id in splitIDs)
                                Send.Append(Guid.Empty, new Guid(id), "[" + item.title + "]已超过承诺时限，给予黄牌警告，请尽快处理！");
                        }
                    }

                    // Red needs usedDayCount to be more than one day beyond aheadDayCount, or a
                    // passed red time while timeStatus is 1.
                    if (item.redCompl.Equals(1) && (item.usedDayCount > (decimal)(item.aheadDayCount + 1) || (item.timeStatus == 1 && item.redDateTime < now)))
                    {
                        sql.AppendFormat("update flow_audt_item set redCompl=2 where id={0}\n", item.id.ToString());
                        sql.AppendFormat("insert into flow_audt_watch(number,itemInsId,type,feeInsId,deptId,userId,createTime,reference,content,comment) values('{0}',{1},'{2}',{3},'{4}','{5}',getdate(),'','','')\n", "700" + DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString(), item.id.ToString(), "5", "0", item.receiveDept.ToString().ToLower().Replace("'", "''"), (Guid.Empty).ToString());

                        //给相关领导发送红牌警告
                        if (item.leaderId != null)
                        {
                            string[] splitIDs = item.leaderId.ToLower().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (String id in splitIDs)
                                Send.Append(Guid.Empty, new Guid(id), "[" + item.title + "]已超过承诺时限一天以上，给予红牌警告，请尽快处理！");
                        }
                    }
                }
            }

            // Nothing is executed when no threshold was crossed. Otherwise all updates and inserts
            // go in one call.
            if (sql.Length > 0)
            {
                JALSALIA.Extensions.DBCommon.Instance.exeSQL(sql.ToString());
            }
        }

        #endregion IJob 成员
    }
}
