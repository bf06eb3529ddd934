/*
 * Records the outcome of a completed workflow task in the case-tracking tables and sets up
 * whatever follows it. The XML argument names the task and may carry the handler's result text.
 * The master data row is the case, and its id is the ownerId of every child item. The step comment
 * XML supplies a pass or fail status, an optional audit item and a special-handling flag. SQL is
 * collected in one StringBuilder and run in batches. The first batch accrues time and closes the
 * matching process record. Then either each completed next step gets a child item and a process
 * record, or the case is finished.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Extensions;
using JALSALIA.Workflow;
using JALSALIA.CalendarUtility;
using JALSALIA.Members;
using System.Data;
using JALSALIA.Extensions.Workflow;
using System.Xml.XPath;
using JALSALIA.Common;
using System.Linq;

/// <summary>
/// Holds only static members; Execute is the entry point and SqlText is its quoting helper.
/// </summary>
public class AfterBackProcess
{
    /// <summary>
    /// Expects param elements named currenttask (a task GUID) and attachparams, whose children are
    /// picked by ncode: content, special_applyresult and exception_result. Returns false when no
    /// task or master row is found, and true once the updates have been issued.
    /// </summary>
    public static bool Execute(XElement param)
    {
        FrameworkUtility.FormParam fp = new JALSALIA.Extensions.Workflow.FrameworkUtility.FormParam(param);
        // The XPath matches the first descendant param with that name at any depth, so the element
        // need not be a direct child.
        var xeCurTask = param.XPathSelectElement(".//param[@name='currenttask']");
        var xeAttachParams = param.XPathSelectElement(".//param[@name='attachparams']");
        HandcraftTask curTask = null;
        if (xeCurTask != null)
        {
            // The value must be GUID text; new Guid throws on anything else and nothing here
            // catches it.
            curTask = HandcraftTaskFactory.Instance().Load(new Guid(xeCurTask.Value));
        }
        // Nothing is written to the database when the currenttask element is absent or the load
        // returns null.
        if (curTask == null) return false;
        Step curStep = curTask.Step;
        Flow curFlow = curTask.Flow;
        FlowInstance curInstance = curTask.FlowInstance;
        // The flow needs a dataset marked IsMaster; its DataSet and PrimaryKey name the master
        // table used below.
        WfDataSet wds = JALSALIA.Extensions.Workflow.WfLibrary.GetWfDataSets(curFlow).FirstOrDefault(p => p.IsMaster);
        string tableName = wds.DataSet;
        string pkName = wds.PrimaryKey;
        //主数据
        DataSet dsData = JALSALIA.Extensions.Workflow.FrameworkUtility.GetData(curInstance);
        DataTable dtMaster = null;
        foreach (DataTable t in dsData.Tables)
        {
            // Both names are lowered, so the match ignores case, and the first matching table
            // wins.
            if (t.TableName.ToLower() == tableName.ToLower())
            {
                dtMaster = t;
                break;
            }
        }
        // An empty master table is treated like a missing one and returns false before any SQL
        // runs.
        if (dtMaster == null || dtMaster.Rows.Count == 0) return false;
        // Only the first row is used as the case record; its id is the ownerId and its itemId the
        // parent item in later queries.
        DataRow rowCurData = dtMaster.Rows[0];
        DBCommon dbc = new DBCommon();

        #region 获取步骤备注
        string cmt = curStep.Comment;
        // Defaults stand for a passing step with no audit item and no special handling; they hold
        // whenever the comment is empty or unparseable.
        int status = 1;
        string curStepName = "";
        Guid curItemInsId = Guid.Empty;
        bool special = false;
        // A comment of only whitespace is skipped, so no XML parse is attempted.
        if (!string.IsNullOrEmpty(cmt) && !cmt.Trim().Equals(""))
        {
            XElement xe = null;
            try
            {
                xe = XElement.Parse(cmt);
                // For a comment like <c><status>0</status></c>, status becomes 0; with no status
                // element it stays 1.
                status = int.Parse((xe.Element("status") == null) ? "1" : xe.Element("status").Value.Trim());
                curItemInsId = (xe.Element("audtitem") == null) ? Guid.Empty : new Guid(xe.Element("audtitem").Value.Trim());
                special = (xe.Element("specially") != null && xe.Element("specially").Value.Trim().Equals("1")) ? true : false;
            }
            catch { }
            // If parsing failed partway, the values already assigned remain and the rest keep
            // their defaults; the step name is read whenever the XML itself parsed.
            if (xe != null && xe.Element("step") != null)
            {
                curStepName = xe.Element("step").Value.Trim();
            }
        }
        #endregion

        DateTime dtNow = DateTime.Now;
        // This value is replaced for each next step processed below.
        DateTime dtWork = DateTime.Now;
        //存储过程处理语句
        System.Text.StringBuilder sbdExec = new System.Text.StringBuilder();
        // The task's completion time, or now if it has none, is the boundary for all time spans
        // and is written as yyyy-MM-dd HH:mm:ss.
        DateTime dtExitTime = curTask.CompleteDatetime == null ? DateTime.Now : curTask.CompleteDatetime.Value;

        // Reassigned only when a reopened child item still has time left.
        DateTime dtCalcExitTime = DateTime.Now;
        //获取当前任务接收人日历
        JALSALIA.Common.SimpleMemberInfo user = new JALSALIA.Common.SimpleMemberInfo(
            new Guid(rowCurData["receiveUser"].ToString()));
        // The calendar comes from the case row's receiveUser, which must hold GUID text, and it
        // measures every working-time span below, including those of next-step handlers.
        JALSALIA.CalendarUtility.Calendar cale = CalendarFactory.Instance().GetUserMapCalendar(user);
        //获取当前任务接收人部门
        Guid guidPerson = curTask.ReceiveUser.Id;
        // The person and department written to the process record come from the task's receiver.
        // The member is cast to Personnel, and only its first parent department is used.
        Personnel person = (Personnel)JALSALIA.Members.Instance.GetMember(guidPerson);
        Dept dept = person.GetParentDepts()[0];
        //获取当前审批的特殊参数
        string paramContent = "";//特殊参数的内容
        string paramMemo = "";//特殊参数的备注
        if (xeAttachParams != null)
        {
            var paramss = xeAttachParams.XPathSelectElement(".//param[@ncode='content']");
            if (paramss != null)
            {
                string allParam = paramss.Value;
                // Split at the first pipe: "Agreed|see file" gives content "Agreed" and memo "see
                // file", while "A|B|C" gives "A" and "B|C".
                int paramIndex = allParam.IndexOf("|");
                if (paramIndex < 0)//不存在备注
                {
                    paramContent = allParam;
                }
                else
                {
                    paramContent = allParam.Substring(0, paramIndex);
                    paramMemo = allParam.Substring(paramIndex + 1);
                }
            }
        }
        #region 处理审批
        //更新父案卷进度
        DateTime dtCompute = DateTime.Now;
        DataView drParent = null;
        DataRow drCurrent = rowCurData;
        // Selects every open child of the case, which can include the case row itself, hence the
        // id comparisons inside the loop.
        DataView drCurrents = dbc.GetResultViewBySql("select id,ownerId,parentId,startTime,usedDayCount,enterTime,endTime,timeStatus,receiveDept from flow_audt_item where ownerId=" + rowCurData["id"].ToString() + " and (Flow_Completed=0)");
        foreach (DataRowView drowv in drCurrents)
        {
            // Items with timeStatus 0 only get a new enterTime; any other item also accrues the
            // working days since its last enterTime.
            if (drowv["timeStatus"].ToString().Equals("0"))
            {
                sbdExec.AppendFormat("Update flow_audt_item Set enterTime='{0}' Where id={1}\n",
                    dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), drowv["id"].ToString());
                // Keeping the in-memory case row in step with the SQL matters because its
                // enterTime and usedDayCount are reused for the remaining-time calculation near
                // the end.
                if (drowv["id"].ToString().Equals(rowCurData["id"].ToString()))
                {
                    rowCurData["enterTime"] = dtExitTime;
                }
            }
            else
            {
                // If the calendar counts 1.5 working days between the item's enterTime and the
                // exit time, 1.5 is added to usedDayCount, rounded to two places.
                double timeUsed = Math.Round(cale.GetWorkTimeSpan(Convert.ToDateTime(drowv["enterTime"]), dtExitTime, IntervalType.Day), 2);
                sbdExec.AppendFormat("Update flow_audt_item Set enterTime='{0}',usedDayCount=usedDayCount+{1} Where id={2}\n",
                    dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), timeUsed, drowv["id"].ToString());
                if (drowv["id"].ToString().Equals(rowCurData["id"].ToString()))
                {
                    rowCurData["enterTime"] = dtExitTime;
                    rowCurData["usedDayCount"] = double.Parse(rowCurData["usedDayCount"].ToString()) + timeUsed;
                }
            }
        }
        //更新父案卷流程进度
        DataView drProcess = null;
        // The open process record is found in three tiers: first by the comment's audit item and
        // the handler's department, then by step and department alone, then by step in any
        // department. Within each tier, a row whose receiveUser is the handler sorts first, then
        // the newest enterTime.
        if (!curItemInsId.Equals(Guid.Empty))
        {
            //指定审批进度
            drProcess = dbc.GetResultViewBySql("select top 1 sortIndex = (case when (lower(receiveUser)='" + guidPerson.ToString().ToLower() +
                "') then 1 else 2 end),* from flow_audt_process where (itemInsId in (select id from flow_audt_item where itemId='" + curItemInsId.ToString() + "' and ownerId=" + rowCurData["id"].ToString() + 
                ")) and stepId='" + curStep.Id.ToString() + "' and (lower(receiveDept)='" + dept.ID.ToString().ToLower() + "') and (endTime is null) order by sortIndex,enterTime desc");
        }
        // Also covers the case where the first query was never run because no audit item was
        // given.
        if (drProcess == null || drProcess.Count == 0)
        {
            //优先查找当前办理人和部门的申请办理进度
            drProcess = dbc.GetResultViewBySql("select top 1 sortIndex = (case when (lower(receiveUser)='" + guidPerson.ToString().ToLower() + 
                "') then 1 else 2 end),* from flow_audt_process where stepId='" + curStep.Id.ToString() + "' and (lower(receiveDept)='" + dept.ID.ToString().ToLower() +
                "') and (endTime is null) and (itemInsId in (select id from flow_audt_item where ownerId=" + rowCurData["id"].ToString() + ")) order by sortIndex,enterTime desc");
        }
        // The last tier drops the department filter so a record received by another department can
        // still be closed.
        if (drProcess == null || drProcess.Count == 0)
        {
            //在查找办理人不符的进度
            drProcess = dbc.GetResultViewBySql("select top 1 sortIndex = (case when (lower(receiveUser)='" + guidPerson.ToString().ToLower() +
                "') then 1 else 2 end),* from flow_audt_process where stepId='" + curStep.Id.ToString() + 
                "' and (endTime is null) and (itemInsId in (select id from flow_audt_item where ownerId=" + rowCurData["id"].ToString() + ")) order by sortIndex,enterTime desc");
        }
        //对应父案卷的审批进度
        if (drProcess.Count > 0)
        {
            // The item that owns the found process becomes drCurrent, which special completion and
            // the reopen comparison use; with no match, drCurrent stays the case row.
            drParent = dbc.GetResultViewBySql("select top 1 * from flow_audt_item where id=" + drProcess[0]["itemInsId"].ToString());
            if (drParent.Count > 0)
            {
                drCurrent = drParent.Table.Rows[0];
            }
        }
        double timeUsedstepTwo = 0;
        // Step time is measured in hours and minutes only when the step passed or was special;
        // otherwise 0 is written as usedDayCount.
        if (drProcess.Count > 0 && (status == 1 || special))
        {
            timeUsedstepTwo = Math.Round(cale.GetWorkTimeSpan(System.Convert.ToDateTime(drProcess[0]["enterTime"]), dtExitTime, IntervalType.HourAndMinute), 2);
        }
        if (drProcess.Count > 0)
        {
            // Closes the record with the actual handler, department, result and memo, and sets
            // aheadCmpl, yellowCompl and redCompl to 3. The endTime is null guard leaves an
            // already closed record untouched.
            sbdExec.AppendFormat("Update flow_audt_process Set stepName='{0}',receiveUser='{1}',receiveUserName='{2}',receiveDept='{3}',receiveDeptName='{4}',usedDayCount={5},endTime='{6}',timeStatus={7},result='{8}',comment='{9}',aheadCmpl=3,yellowCompl=3,redCompl=3 where id={10} and (endTime is null)\n",
                SqlText(curStep.Name), person.ID.ToString(), SqlText(person.Name), dept.ID.ToString(), SqlText(dept.Name.ToString()), timeUsedstepTwo, 
                dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), status, SqlText(paramContent), SqlText(paramMemo), drProcess[0]["id"].ToString());
        }
        // This batch runs before next-step handling, so later queries that look for closed process
        // records for a step already see the record closed above.
        if (sbdExec.Length > 0)
        {
            dbc.exeSQL(sbdExec.ToString());
        }
        // Cleared so the same builder can collect the next batch.
        sbdExec.Remove(0, sbdExec.Length);
        #endregion

        // Next tasks mean the flow continues; with none, the else branch finishes the whole case.
        if (curTask.Nexts.Count > 0)
        {
            //特殊办理则需要完结父案卷
            if (special)
            {
                string specialResult = "";
                if (xeAttachParams != null)
                {
                    var specialRes = xeAttachParams.XPathSelectElement(".//param[@ncode='special_applyresult']");
                    if (specialRes != null && !specialRes.Value.Trim().Equals(""))
                    {
                        specialResult = specialRes.Value.Trim();
                    }
                }
                // Marks drCurrent completed and stores special_applyresult as flowComment. Note
                // that argument {1} is the comment and {0} the id. Items already completed are
                // left untouched.
                sbdExec.AppendFormat("Update flow_audt_item Set flowComment='{1}',Flow_Completed=1,Flow_CompleteDateTime=getdate() Where (id={0}) and (Flow_Completed is null or Flow_Completed=0)\n",
                    drCurrent["id"].ToString(), Share.CleanUpStrWriteBase(specialResult));
            }
            // The special completion is run on its own, before any next step is examined.
            if (sbdExec.Length > 0)
            {
                dbc.exeSQL(sbdExec.ToString());
            }
            sbdExec.Remove(0, sbdExec.Length);
            #region "后续步骤处理标记"
            // bIsFinishedTotal triggers the case status recalculation; bIsFinished stays true only
            // while every examined next step passed and none was special.
            bool bIsFinishedTotal = false;
            bool bIsFinished = true;
            // Step ids are added only after a completed task is handled, so each step is processed
            // once, by its first completed task in Nexts order.
            List<Guid> lstSteps = new List<Guid>();
            foreach (var r in curTask.Nexts)
            {
                Step st = ((Task)r.Next).Step;
                if (!lstSteps.Contains(st.Id))
                {
                    // Next tasks without the Completed flag are passed over and do not block a
                    // later task of the same step.
                    if ((((Task)r.Next).Status & TaskStatus.Completed) == TaskStatus.Completed)
                    {
                        #region 步骤备注处理
                        // Same parsing as the current step's comment, except that a parse failure
                        // resets status2 to 1 and the step name is not read.
                        string sst = st.Comment;
                        int status2 = 1;
                        Guid curItemInsId2 = Guid.Empty;
                        bool special2 = false;
                        if (!string.IsNullOrEmpty(sst) && !sst.Trim().Equals(""))
                        {
                            XElement xe2 = null;
                            try
                            {
                                xe2 = XElement.Parse(sst);
                                status2 = int.Parse((xe2.Element("status") == null) ? "1" : xe2.Element("status").Value.Trim());
                                curItemInsId2 = (xe2.Element("audtitem") == null) ? Guid.Empty : new Guid(xe2.Element("audtitem").Value.Trim());
                                special2 = (xe2.Element("specially") != null && xe2.Element("specially").Value.Trim().Equals("1")) ? true : false;
                            }
                            catch
                            {
                                status2 = 1;//默认通过
                            }
                        }
                        #endregion

                        Guid guidPerson2 = ((Task)r.Next).ReceiveUser.Id;
                        Personnel person2 = (Personnel)JALSALIA.Members.Instance.GetMember(guidPerson2);
                        // As for the current handler, only the next handler's first parent
                        // department is used.
                        Dept dept2 = person2.GetParentDepts()[0];
                        // A special next step creates no child item and no process record; it
                        // forces the final recalculation and rules out the passed outcome.
                        if (special2)
                        {
                            //特殊办理直接完结案卷流程
                            bIsFinishedTotal = true;
                            bIsFinished = false;
                        }
                        else
                        {
                            // With next steps that pass and then fail, the flag turns false at the
                            // second and stays false.
                            bIsFinished = bIsFinished && (status2 == 1);//只有当所有步骤均通过才会显示办结，否则不显示办结

                            #region 判断案卷办理审批项在父项之前是否办理过(第二次办理)
                            // Defaults the item id for the new process record to the case itself;
                            // a newly created or reused child item replaces it below.
                            string iId = rowCurData["id"].ToString();
                            if (!curItemInsId2.Equals(Guid.Empty))
                            {
                                // An audit item equal to the case's own itemId means the step
                                // works on the case item rather than on a child.
                                if (curItemInsId2.ToString().Equals(rowCurData["itemId"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    bIsFinishedTotal = true;
                                }
                            }
                            // Child handling is skipped when there is no audit item and the next
                            // handler's department is the case's receiving department, or when the
                            // audit item is the case's own item; those paths only set the total
                            // flag.
                            if (!(curItemInsId2.Equals(Guid.Empty) && dept2.ID.ToString().ToLower().Equals(rowCurData["receiveDept"].ToString().ToLower())) && !(curItemInsId2.ToString().Equals(rowCurData["itemId"].ToString(), StringComparison.CurrentCultureIgnoreCase)))
                            {
                                DataView drAuditItem = null;
                                if (!curItemInsId2.Equals(Guid.Empty))
                                {
                                    // With an audit item, an existing child of this case for that
                                    // item is reused.
                                    drAuditItem = DBCommon.Instance.GetResultViewBySql("select top 1 id,aheadDayCount,ownerId,parentId,startTime,usedDayCount,enterTime,endTime,timeStatus,receiveDept,Flow_Completed from flow_audt_item where (ownerId=" + rowCurData["id"].ToString() + ") and itemId='" + curItemInsId2.ToString() + "'");
                                }
                                else
                                {
                                    // Without one, prefer a child in the handler's department that
                                    // already has a closed record for this step.
                                    drAuditItem = DBCommon.Instance.GetResultViewBySql("select top 1 id,aheadDayCount,ownerId,parentId,startTime,usedDayCount,enterTime,endTime,timeStatus,receiveDept,Flow_Completed from flow_audt_item where (ownerId=" + rowCurData["id"].ToString() + ") and (lower(receiveDept)='" + dept2.ID.ToString().ToLower() + "') and (id in (select itemInsId from flow_audt_process where stepId='" + st.Id.ToString() + "' and (endTime is not null)))");
                                    if (drAuditItem.Count == 0)
                                    {
                                        //记住该逻辑 添加子项办理状态为结束的 解决办理剩余时间永远是首次办理状态
                                        drAuditItem = DBCommon.Instance.GetResultViewBySql("select top 1 id,aheadDayCount,ownerId,parentId,startTime,usedDayCount,enterTime,endTime,timeStatus,receiveDept,Flow_Completed from flow_audt_item where (id=" + rowCurData["id"].ToString() + ") and (id in (select itemInsId from flow_audt_process where stepId='" + st.Id.ToString() + "' and (itemInsId=" + rowCurData["id"].ToString() + ") and (endTime is not null)))");
                                        // Then accept the case row itself if it has a closed
                                        // record for the step; failing that, any child in that
                                        // department.
                                        if (drAuditItem.Count == 0)
                                        {
                                            drAuditItem = DBCommon.Instance.GetResultViewBySql("select top 1 id,aheadDayCount,ownerId,parentId,startTime,usedDayCount,enterTime,endTime,timeStatus,receiveDept,Flow_Completed from flow_audt_item where (ownerId=" + rowCurData["id"].ToString() + ") and (lower(receiveDept)='" + dept2.ID.ToString().ToLower() + "')");
                                        }
                                    }
                                }
                                // No existing item: a new child item is created from the catalog.
                                if (drAuditItem.Count == 0)
                                {
                                    DataView drAud = null;
                                    #region 没办理过
                                    //子项添加
                                    if (!curItemInsId2.Equals(Guid.Empty))
                                    {
                                        //使用流程服务指定的内容
                                        drAud = DBCommon.Instance.GetResultViewBySql("select top 1 * from audt_item where id='" + curItemInsId2.ToString() + "'");
                                    }
                                    else
                                    {
                                        // Finds catalog child items of the case's item, through
                                        // audt_item_relationship, that belong to the next
                                        // handler's department.
                                        drAud = DBCommon.Instance.GetResultViewBySql("select top 1 bb.* from audt_item_relationship aa left join audt_item bb on aa.childID=bb.id Where parentId='" + rowCurData["itemId"].ToString() + "' and (bb.deptId='" + dept2.ID.ToString() + "')");
                                    }
                                    if (drAud.Count > 0)
                                    {
                                        // Sums the catalog fees for the item; isnull turns an
                                        // empty set into 0.
                                        DataView drFee = DBCommon.Instance.GetResultViewBySql("select isnull(sum(price),0) hjje from audt_fee where itemID='" + drAud[0]["id"].ToString() + "'");
                                        // Due date is the catalog's aheadDayCount in working days
                                        // after the exit time, on the case receiver's calendar.
                                        DateTime dtCom = cale.GetWorkDateTime(double.Parse(drAud[0]["aheadDayCount"].ToString()), dtExitTime, IntervalType.Day);
                                        // Runs at once rather than in the batch, so the max(id)
                                        // query below can see the new row. The child is type 2,
                                        // with the case id as both ownerId and parentId, and its
                                        // timeStatus is status2. Times are formatted with seconds
                                        // set to 00.
                                        dbc.exeSQL(string.Format("insert into flow_audt_item(ownerId,parentId,flowId,itemId,itemName,[type],title,number,[password],createTime,receiveDept,receiveUser,applyDept,contactUser,certType,certNumber,[address],tel,fax,email,[status],timeStatus,startTime,usedDayCount,enterTime,endTime,thingType,thingCount,dayCount,aheadDayCount,price,planTotalPrice,totalPrice,reference,condition,provideData,auditingProcess,other,accessories,results,comment,flowComment,bill1,bill2,bill3,bill4,bill5,windowPhone,Flow_Completed,Flow_CompleteDateTime,yellowDateTime,yellowCompl,redDateTime,redCompl) select {0},{1},'{2}',[id],[name],2,'','','','{3}',cast(deptId as varchar(36)),'{4}','','','','','','','','','5ad2ac75-7b09-4627-bca7-c03fc29dad2e',{10},'{3}',0,'{3}','{5}','{11}',0,dayCount,aheadDayCount,{6},{7},{8},reference,condition,provideData,auditingProcess,other,'','','','','','','','','',windowPhone,0,null,getdate(),0,getdate(),0 from audt_item where (id='{9}')\n",
                                                rowCurData["id"].ToString(), rowCurData["id"].ToString(), Guid.Empty.ToString(), dtExitTime.ToString("yyyy-MM-dd HH:mm:00"), guidPerson2.ToString().ToLower(),
                                                dtCom.ToString("yyyy-MM-dd HH:mm:00"), drFee[0][0].ToString(), drFee[0][0].ToString(), drFee[0][0].ToString(), drAud[0]["id"].ToString(), status2, rowCurData["thingType"].ToString()));
                                        //添加费用信息
                                        DataView drNewProcess = DBCommon.Instance.GetResultViewBySql("select max(id) as maxID from flow_audt_item where ownerId=" + rowCurData["id"].ToString() + " and ([type]=2)");
                                        // The newest type-2 child of the case is taken as the row
                                        // just inserted; its id is used for fees, certificates and
                                        // the process record.
                                        iId = drNewProcess[0][0].ToString();
                                        // Fee and certificate rows are copied from the catalog
                                        // under the new child id, and the case's totalPrice grows
                                        // by the fee sum.
                                        sbdExec.AppendFormat("insert into flow_audt_fee(itemInsId,feeId,[name],[type],isUse,paymentType,[planPrice],price,jPrice,otherPrice,completed,comment,account) select {0},id,[name],[type],1,'现金',price,price,0,0,0,'',account from audt_fee where itemId='{1}'\n",
                                            iId, drAud[0]["id"].ToString());
                                        sbdExec.AppendFormat("insert into flow_audt_cert(itemInsId,certId,certName,comment,isUse) select {0},id,name,'',1 from audt_cert where itemId='{1}'\n", iId, drAud[0]["id"].ToString());
                                        //更新父流程费用信息
                                        sbdExec.AppendFormat("Update flow_audt_item Set totalPrice=totalPrice+{0} Where id={1}\n", drFee[0][0].ToString(), rowCurData["id"].ToString());
                                    }
                                    else
                                    {
                                        //在该申请人的项下面不存在该办理项 则终止流程
                                        bIsFinishedTotal = true;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region 曾经办理过
                                    // The existing item is the one that owned the process just
                                    // closed, so only its time status needs adjusting, and only
                                    // when it differs from status2.
                                    if (drCurrent["id"].ToString().Equals(drAuditItem[0]["id"].ToString()))
                                    {
                                        iId = drAuditItem[0]["id"].ToString();
                                        // timeStatus must hold integer text here; the comparison
                                        // is with the next step's status.
                                        if (int.Parse(drCurrent["timeStatus"].ToString()) != status2)
                                        {
                                            // A failing next step reopens the item with timeStatus
                                            // 0 and clears its completion.
                                            if (status2 == 0)
                                            {
                                                sbdExec.AppendFormat("Update flow_audt_item Set timeStatus=0,Flow_Completed=0,Flow_CompleteDateTime=null Where id={0}\n", drAuditItem[0]["id"].ToString());
                                            }
                                            else
                                            {
                                                // Even with a passing step, the item stays at
                                                // timeStatus 0 if it still has an open process with
                                                // timeStatus 0 or an open type-3 child.
                                                DataView dv = dbc.GetResultViewBySql(string.Format("select top 1 id from flow_audt_item where id={0} and ((id=(select top 1 itemInsId from flow_audt_process where itemInsId={0} and timeStatus=0 and (endTime is null))) or (id=(select top 1 parentId from flow_audt_item where [type]=3 and parentId={0} and (Flow_Completed=0))))", drAuditItem[0]["id"].ToString()));
                                                if (dv.Count > 0)
                                                {
                                                    sbdExec.AppendFormat("Update flow_audt_item Set timeStatus=0,Flow_Completed=0,Flow_CompleteDateTime=null Where id={0}\n", drAuditItem[0]["id"].ToString());
                                                }
                                                else
                                                {
                                                    #region
                                                    //参与办理了剩余时间不等于0 则需要计算办理状态
                                                    if ((double.Parse(drAuditItem[0]["aheadDayCount"].ToString()) - double.Parse(drAuditItem[0]["usedDayCount"].ToString())) > 0)
                                                    {
                                                        // Remaining time is aheadDayCount minus
                                                        // usedDayCount: 5 minus 3.5 gives 1.5 working days
                                                        // after the exit time as the new endTime. Yellow is
                                                        // that moment, and red one calendar day later.
                                                        dtCalcExitTime = cale.GetWorkDateTime(double.Parse(drAuditItem[0]["aheadDayCount"].ToString()) - double.Parse(drAuditItem[0]["usedDayCount"].ToString()), dtExitTime, IntervalType.Day);
                                                        DateTime dtCalcExitTime1 = dtCalcExitTime;
                                                        DateTime dtCalcExitTime2 = dtCalcExitTime1.AddDays(1);
                                                        sbdExec.AppendFormat("Update flow_audt_item Set timeStatus=1,enterTime='{1}',endTime='{2}',Flow_Completed=0,Flow_CompleteDateTime=null,yellowDateTime='{3}',redDateTime='{4}' Where id={0}\n", drAuditItem[0]["id"].ToString(), dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), dtCalcExitTime.ToString("yyyy-MM-dd HH:mm:ss"), dtCalcExitTime1.ToString("yyyy-MM-dd HH:mm:ss"), dtCalcExitTime2.ToString("yyyy-MM-dd HH:mm:ss"));
                                                    }
                                                    else
                                                    {
                                                        // With no time left, only the status and completion
                                                        // fields change; the deadlines are kept.
                                                        sbdExec.AppendFormat("Update flow_audt_item Set timeStatus=1,Flow_Completed=0,Flow_CompleteDateTime=null Where id={0}\n", drAuditItem[0]["id"].ToString());
                                                    }
                                                    #endregion
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A different existing item is touched only if it was
                                        // completed; it is reopened with a new enterTime and
                                        // status2.
                                        if (drAuditItem[0]["Flow_Completed"].ToString().Equals("1"))
                                        {
                                            sbdExec.AppendFormat("Update flow_audt_item Set enterTime='{0}',timeStatus={1},Flow_Completed=0,Flow_CompleteDateTime=null Where id={2}\n",
                                                dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), status2, drAuditItem[0]["id"].ToString());
                                        }
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                bIsFinishedTotal = true;
                            }
                            #endregion
                            //添加进度项
                            HandcraftStep hs = (HandcraftStep)((Task)r.Next).Step;
                            // The deadline counts DisposeTimeSpan hours and minutes from the next
                            // task's receive time. The release time counts ExpandDisposeTimeSpan
                            // from the current task's receive time.
                            dtWork = cale.GetWorkDateTime(hs.DisposeTimeSpan, ((Task)r.Next).ReceiveDatetime, IntervalType.HourAndMinute);
                            DateTime dtReleaseTime = cale.GetWorkDateTime(hs.ExpandDisposeTimeSpan, curTask.ReceiveDatetime, IntervalType.HourAndMinute);
                            DateTime dateTime = dtWork;
                            DateTime dateTimeAdd = dateTime.AddDays(1);
                            // The new process record starts with usedDayCount 0 and a null
                            // endTime. Its yellow time is needEndTime and its red time is one day
                            // later; the three flag columns get 1 when the step passed and 0
                            // otherwise.
                            sbdExec.AppendFormat("insert into flow_audt_process(itemInsId,stepId,stepName,receiveUser,receiveUserName,receiveDept,receiveDeptName,dayCount,aheadDayCount,usedDayCount,enterTime,needEndTime,endTime,timeStatus,result,comment,aheadDateTime,aheadCmpl,yellowDateTime,yellowCompl,redDateTime,redCompl) Values({0},'{1}','{2}','{3}','{4}','{5}','{6}',{7},{8},{9},'{10}','{11}',null,{12},'','','{13}',{14},'{15}',{16},'{17}',{18})\n",
                                iId, hs.Id.ToString(), SqlText(hs.Name), person2.ID.ToString(), SqlText(person2.Name), dept2.ID.ToString(), SqlText(dept2.Name.ToString()), hs.DisposeTimeSpan, hs.ExpandDisposeTimeSpan, 0,
                                ((Task)r.Next).ReceiveDatetime.ToString("yyyy-MM-dd HH:mm:ss"), dtWork.ToString("yyyy-MM-dd HH:mm:ss"), status2, dtReleaseTime.ToString("yyyy-MM-dd HH:mm:ss"), status2.Equals(1) ? "1" : "0",
                                dateTime.ToString("yyyy-MM-dd HH:mm:ss"), status2.Equals(1) ? "1" : "0", dateTimeAdd.ToString("yyyy-MM-dd HH:mm:ss"), status2.Equals(1) ? "1" : "0");
                        }
                        // Recorded only for completed tasks, which is what makes later tasks of
                        // the same step be passed over.
                        lstSteps.Add(st.Id);
                    }
                }
            }
            // Set unconditionally, so the recalculation below runs on every path through this
            // branch.
            bIsFinishedTotal = true;
            #endregion
            if (bIsFinishedTotal)
            {
                // Looks for any open type-3 child, or any open type-2 child still at timeStatus 0.
                DataView drInfoCount = dbc.GetResultViewBySql(string.Format("select top 1 id from flow_audt_item where ownerId={0} and (Flow_Completed=0) and (([type]=3) or (([type]=2) and (timeStatus=0)))", rowCurData["id"].ToString()));
                // A failed or special next step, or any such open child, puts the case back to
                // timeStatus 0.
                if (!(bIsFinished && drInfoCount.Count == 0))
                {
                    sbdExec.AppendFormat("Update flow_audt_item Set timeStatus=0 Where id={0}\n", rowCurData["id"].ToString());
                }
                else
                {
                    #region 修改状态(如果已经超时则不应该再修改)
                    // Deadlines are recalculated only when the case is currently at timeStatus 0;
                    // otherwise the case row is left as is.
                    if (rowCurData["timeStatus"].ToString().Equals("0"))
                    {
                        DateTime dtComTot = DateTime.Now;
                        // usedDayCount already includes the days accrued to the in-memory row at
                        // the start.
                        double dUsedTotal = Math.Round(System.Convert.ToDouble(rowCurData["usedDayCount"].ToString()), 2);
                        if ((double.Parse(rowCurData["aheadDayCount"].ToString()) - dUsedTotal) > 0)
                        {
                            // aheadDayCount 10 with 7.25 used leaves 2.75 working days after the
                            // exit time as endTime; yellow is that moment, red one day later.
                            dtComTot = cale.GetWorkDateTime(Math.Round(double.Parse(rowCurData["aheadDayCount"].ToString()) - dUsedTotal, 2), dtExitTime, IntervalType.Day);
                            DateTime dtCalcExitTime1 = dtComTot;
                            DateTime dtCalcExitTime2 = dtCalcExitTime1.AddDays(1);
                            sbdExec.AppendFormat("Update flow_audt_item Set enterTime='{0}',endTime='{1}',timeStatus=1,yellowDateTime='{3}',redDateTime='{4}' Where id={2}\n", dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"), dtComTot.ToString("yyyy-MM-dd HH:mm:ss"), rowCurData["id"].ToString(), dtCalcExitTime1.ToString("yyyy-MM-dd HH:mm:ss"), dtCalcExitTime2.ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                        else
                        {
                            // In this branch bIsFinished is true, so timeStatus becomes 1 and only
                            // enterTime moves.
                            sbdExec.AppendFormat("Update flow_audt_item Set enterTime='{2}',timeStatus={1} Where id={0}\n", rowCurData["id"].ToString(), bIsFinished ? "1" : "0", dtExitTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                    }
                    #endregion
                }
                // Runs the queued fee, certificate and process inserts together with the case
                // status update.
                if (sbdExec.Length > 0)
                {
                    dbc.exeSQL(sbdExec.ToString());
                }
                sbdExec.Remove(0, sbdExec.Length);
            }
        }
        else
        {
            //没有后续步骤 则完结所有子项的办理 并设置父项的办结状态
            sbdExec.AppendFormat("Update flow_audt_item Set Flow_Completed=1,Flow_CompleteDateTime=getdate(),yellowCompl=3,redCompl=3 Where (ownerId=" + rowCurData["id"].ToString() + ") and (id<>" + rowCurData["id"].ToString() + ") and (Flow_Completed is null or Flow_Completed=0)\n");
            // Stays true when no exception_result is given; the final status then depends on
            // certificates.
            bool IsException = true;
            if (xeAttachParams != null)
            {
                var exResult = xeAttachParams.XPathSelectElement(".//param[@ncode='exception_result']");
                if (exResult != null && !exResult.Value.Trim().Equals(""))
                {
                    // The handler's exception_result text becomes the case status as given. This
                    // and the status update below end without a newline.
                    sbdExec.AppendFormat("Update flow_audt_item Set status='{0}' Where id={1}", SqlText(exResult.Value.Trim()), rowCurData["id"].ToString());
                    IsException = false;
                }
            }
            if (IsException)
            {
                // Any certificate row on any child of the case selects the archiving status
                // instead of plain completion.
                DataView drCertInfo = dbc.GetResultViewBySql("select top 1 id from flow_audt_cert where (itemInsId in (select id From flow_audt_item where ownerId=" + rowCurData["id"].ToString() + "))");
                string endStatus = "6cb641bd-0cb8-41c9-a60d-514f515d1e0a";//审批完结
                if (drCertInfo.Count > 0)
                {
                    endStatus = "9bded2f0-a1d2-4c3c-894f-e8ec57d2de95";//发证归档
                }
                sbdExec.AppendFormat("Update flow_audt_item Set status='{0}' Where id={1}", endStatus, rowCurData["id"].ToString());
            }
            // Always runs, since the builder holds at least the child-completion statement.
            dbc.exeSQL(sbdExec.ToString());
        }
        // True is returned even when no open process record matched and nothing was closed.
        return true;
    }

    /// <summary>
    /// Doubles single quotes so text can sit inside a quoted SQL literal: O'Neil becomes O''Neil.
    /// Null stays null, which the format calls write as empty text.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
