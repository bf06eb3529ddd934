/*
 * Reads consign records for a member from Basic_WfConsign through a lazily created single factory
 * instance. GetConsignsByUser returns the records the member receives whose time window includes
 * the current time; GetAllConsignsByUser returns every record in which the member is either
 * consigner or consignee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common;

namespace JALSALIA.Workflow
{
    public class ConsignFactory
    {
        private static ConsignFactory _Factory = null;

        private ConsignFactory() { }

        public static ConsignFactory Instance()
        {
            if (_Factory == null)
                _Factory = new ConsignFactory();
            return _Factory;
        }

        /// <summary>
        /// 人员接收的、当前有效的委托
        /// </summary>
        public IEnumerable<Consign> GetConsignsByUser(SimpleMemberInfo User)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Both bounds are inclusive: with BeginDatetime 9:00 and EndDatetime 17:00, a call at
            // exactly 17:00 still returns the record. ToList runs the query at once, so the window
            // is checked against the time of the call.
            return dc.Basic_WfConsign.Where(p => p.Consignee == User.Id && p.BeginDatetime <= DateTime.Now && p.EndDatetime >= DateTime.Now).ToList();
        }

        /// <summary>
        /// 人员委托出或接收的所有委托
        /// </summary>
        public IEnumerable<Consign> GetAllConsignsByUser(SimpleMemberInfo User)
        {
            WorkflowDataClassesDataContext dc = new WorkflowDataClassesDataContext();
            // Dates are ignored here, and a row in which the member is both consigner and
            // consignee is returned once.
            return dc.Basic_WfConsign.Where(p => p.Consigner == User.Id || p.Consignee == User.Id).ToList();
        }
    }
}
