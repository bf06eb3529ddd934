/*
 * Defines an abstract base for scheduler triggers that holds a description and a parameter string
 * and wraps a JALSALIA ITrigger. By default it hands out a SimpleTrigger created with each
 * instance, renders no input markup and ignores posted request values. Subclasses can override
 * these virtual members to supply their own trigger, form markup and parameter parsing.
 */
namespace Basic_JobSchedulers
{
using System.Net.Sockets;
using System.Collections.Specialized;
using JALSALIA.JobSchedulers;
    public abstract class Trigger
    {
        private string _Description;
        private string _Paramater;

        /// <summary>
        /// Each Trigger instance gets its own SimpleTrigger, and ToITrigger returns this same
        /// object, so changes a subclass makes to it are seen by every caller of ToITrigger.
        /// </summary>
        protected JALSALIA.JobSchedulers.ITrigger eITrigger = new JALSALIA.JobSchedulers.SimpleTrigger();

        #region ITrigger 成员

        /// <summary>
        /// The parameterless constructor leaves Description and Paramater null, whereas the other
        /// constructor sets Description to an empty string.
        /// </summary>
        public Trigger()
        { }
        public Trigger(string paramater)
        {
            Description = string.Empty;
            Paramater = paramater;
        }

        public virtual string Description
        {
            get
            {
                return _Description;
            }
            protected set
            {
                _Description = value;
            }
        }

        public virtual string Paramater
        {
            get
            {
                return _Paramater;
            }
            protected set
            {
                _Paramater = value;
            }
        }

        public virtual JALSALIA.JobSchedulers.ITrigger ToITrigger()
        {
            return eITrigger;
        }
        #endregion

        public virtual string InputHTML
        {
            get 
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Empty by default, so a trigger that does not override this keeps the parameter from its
        /// constructor whatever values are posted.
        /// </summary>
        public virtual void SetParameters(System.Collections.Specialized.NameValueCollection requestValue)
        { 
        
        }
    }
}
