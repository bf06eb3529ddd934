/*
 * Declares a one-method transaction contract whose result struct carries a boolean state plus
 * receiver and sender Guids.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ServiceModel;
using System.Web.Script.Serialization;
using JALSALIA.AppObj;

namespace Applications.SMS
{
    public interface ITransactSMS
    {
        TaskResult Transact(string enID, string Parameter, string Content);
    }

    public struct TaskResult
    {
        public Boolean State;
        public Guid Receiver;
        public Guid Sender;
    }
}
