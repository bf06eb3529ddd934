/*
 * Scheduled SMS job: each run clears disabled tasks first, then sends pending messages, then
 * receives replies.
 */
using JALSALIA;
using Basic_JobSchedulers;
namespace Applications.SMS
{
    public class Job : Basic_JobSchedulers.Job
    {
        public override void Execute(Basic_JobSchedulers.JobExecutionContext context)
        {
            Manage.ClearDisabledTask();
            Manage.SendSMS();
            Manage.ReceivSMS();
        }
        public override string InputHTML
        {
            get { return "短信作业不需要参数"; }
        }
    }
}
