/*
 * Accepts any SMS without processing: Transact ignores its arguments and returns a successful
 * result with empty sender and receiver.
 */
namespace Applications.SMS
{
    class TaskNone : ITransactSMS
    {
        #region ITransactSMS member
        //------------------------------------------------------------------------
        public TaskResult Transact(string enID, string Parameter, string Content)
        {
            TaskResult tr = new TaskResult();

            tr.Receiver = Share.ID.Empty;
            tr.State = true;
            tr.Sender = Share.ID.Empty;

            return tr;
        }   
        #endregion
    }
}
