namespace Basic_JobSchedulers
{
    /// <summary>
    /// 作业运行的相关信息，由 Job 从调度器的 JobExecutionContext 复制而来。
    /// </summary>
    public class JobExecutionContext : JALSALIA.JobSchedulers.JobExecutionContext
    {
    }
}
