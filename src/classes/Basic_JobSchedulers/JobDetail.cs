/*
 * Holds the settings and fire times of one scheduled job, identified by a required, trimmed code.
 * The public constructor starts a blank job that is not valid. The internal one copies the fields
 * of a Basic_JobSchedulers record, keeping its previous fire time but leaving the next one unset.
 */
using System;

namespace Basic_JobSchedulers
{
    public class JobDetail
    {
        public JobDetail (string code)
        {
            // The code is checked twice, before and after Trim, so a code made only of spaces is
            // rejected as well.
            if (string.IsNullOrEmpty (code)) {
                throw new ArgumentException ("Code 不能为空。");
            }

            code = code.Trim ();

            if (string.IsNullOrEmpty (code)) {
                throw new ArgumentException ("Code 不能为空。");
            }

            this.Code = code;

            this.PreviousFireTime = null;
            this.NextFireTime = null;

            this.Name = string.Empty;
            this.JobType = string.Empty;
            this.JobParamater = string.Empty;
            this.TriggerType = string.Empty;
            this.TriggerParamater = string.Empty;
            this.Valid = false;
        }

        internal JobDetail (Basic_JobSchedulers jobSchedulers)
        {
            this.Code = jobSchedulers.Code;

            this.PreviousFireTime = jobSchedulers.PreviousFireTime;
            this.NextFireTime = null;

            this.Name = jobSchedulers.Name;
            this.JobType = jobSchedulers.JobType;
            this.JobParamater = jobSchedulers.JobParamater;
            this.TriggerType = jobSchedulers.TriggerType;
            this.TriggerParamater = jobSchedulers.TriggerParamater;
            this.Valid = jobSchedulers.Valid;
        }

        public string Code { get; private set; }

        public DateTime? PreviousFireTime { get; internal set; }

        public DateTime? NextFireTime { get; internal set; }

        public string Name { get; set; }

        public string JobType { get; set; }

        public string JobParamater { get; set; }

        public string TriggerType { get; set; }

        public string TriggerParamater { get; set; }

        public bool Valid { get; set; }

        internal JobDetail Clone ()
        {
            // MemberwiseClone gives a shallow copy. Every property here is a string, bool or
            // nullable DateTime, so the copy shares no mutable state with the original.
            return (base.MemberwiseClone () as JobDetail);
        }
    }
}
