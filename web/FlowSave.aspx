<%@ Page Language="C#" ValidateRequest="false" %>
<%-- 流程保存公共页面：流程表单提交到此，保存业务数据并执行流程任务 --%>
<% JALSALIA.Extensions.Workflow.FlowSave.ProcessRequest(this.Context); %>
