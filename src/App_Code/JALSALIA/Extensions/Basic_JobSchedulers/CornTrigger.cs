/*
 * Configures a cron-based schedule from a web form and keeps it as JSON. SetParameters reads the
 * posted start time, end time and cron expression under a prefix built from the type name, checks
 * the expression with Quartz, and serializes the values into Paramater. That setter parses the
 * JSON back, builds a JALSALIA.JobSchedulers.CronTrigger into eITrigger and keeps the raw text.
 * InputHTML fills an HTML template from the last parsed values.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Quartz;

namespace Basic_JobSchedulers
{
    public class CronTrigger : Trigger
    {
        /// <summary>
        /// Raw JSON last accepted by the Paramater setter; it stays empty until that setter runs.
        /// </summary>
        string _paramater = string.Empty;

        /// <summary>
        /// Preset to empty values so InputHTML renders blank fields before any JSON has been set.
        /// </summary>
        CronTriggerParamater _CronTriggerParamater = new CronTriggerParamater { 
            cronExpression = string.Empty,
            endTime = null,
            startTime = null
        };

        public CronTrigger() { }

        public CronTrigger(string paramater) : base(paramater) { }

        public override string Paramater
        {
            get
            {
                return _paramater;
            }
            protected set
            {
                // Json.NET fills these internal members because each one carries JsonProperty.
                _CronTriggerParamater = JsonConvert.DeserializeObject<CronTriggerParamater>(value);
                // With a start time, the trigger gets the start, the optional end and the
                // expression; without one, only the expression is passed and any end time is left
                // out.
                if (_CronTriggerParamater.startTime.HasValue)
                {
                    this.eITrigger = new JALSALIA.JobSchedulers.CronTrigger(_CronTriggerParamater.startTime.Value, _CronTriggerParamater.endTime, _CronTriggerParamater.cronExpression);
                }
                else
                {
                    this.eITrigger = new JALSALIA.JobSchedulers.CronTrigger(_CronTriggerParamater.cronExpression);
                }
                // Stored last, so Paramater returns the new text only when parsing and trigger
                // construction have not thrown; the parsed object is replaced before the trigger
                // is built.
                this._paramater = value;
            }
        }

        public override string InputHTML
        {
            get
            {
                string html = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath("/App_Code/Basic_JobSchedulers/CronTrigger.html"));
                // The type-name placeholder gets the same dotted-to-underscore prefix that
                // SetParameters uses to find posted values.
                html = html.Replace("<%=TypeName%>", this.GetType().FullName.Replace('.', '_'));
                // Times are shown to the minute, and a missing value becomes an empty string.
                html = html.Replace("<%=StartTime%>", this._CronTriggerParamater.startTime.HasValue ? _CronTriggerParamater.startTime.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                html = html.Replace("<%=EndTime%>", this._CronTriggerParamater.endTime.HasValue ? _CronTriggerParamater.endTime.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                html = html.Replace("<%=CronExpression%>", _CronTriggerParamater.cronExpression);
                return html;
            }
        }

        public override void SetParameters(NameValueCollection requestValue)
        {
            // For this class the full name Basic_JobSchedulers.CronTrigger gives the prefix
            // Basic_JobSchedulers_CronTrigger, so the start time is read from the key
            // Basic_JobSchedulers_CronTrigger_StartTime.
            string prefix = this.GetType().FullName.Replace('.', '_');
            CronTriggerParamater paramater = new CronTriggerParamater
            {
                cronExpression = string.Empty,
                endTime = null,
                startTime = null
            };
            
            try{
                // A missing or unparsable value makes Parse throw; the exception is swallowed and
                // the time stays null.
                paramater.startTime = DateTime.Parse(requestValue[prefix + "_StartTime"]);
            }
            catch{}

            try
            {
                paramater.endTime = DateTime.Parse(requestValue[prefix + "_EndTime"]);
            }
            catch{}

            paramater.cronExpression = requestValue[prefix + "_CronExpression"];
            // A missing key yields null, which is turned into an empty string before validation
            // and serialization.
            if (string.IsNullOrEmpty(paramater.cronExpression)) paramater.cronExpression = string.Empty;

            //检查CRON表达式是否有效，无效则抛出异常提示
            if (CronExpression.IsValidExpression(paramater.cronExpression))
            {
                // Only a valid expression reaches the Paramater setter; an invalid one throws
                // before any field of this object changes.
                this.Paramater = JsonConvert.SerializeObject(paramater);
            }
            else
            {
                throw new ArgumentException("无效的 Cron 表达式");
            }
        }
    }

    class CronTriggerParamater
    {
        [JsonProperty]
        internal DateTime? startTime { get; set; }

        [JsonProperty]
        internal DateTime? endTime { get; set; }

        [JsonProperty]
        internal string cronExpression { get; set; }
    }
}
