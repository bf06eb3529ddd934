/*
 * Gives Examine pages a base class whose data methods pass straight through to helper. It also
 * adds a guard that registers each named startup script at most once per page type.
 */
namespace Applications.Examine
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Data;

    public class MyPage : Page
    {
        protected DataTable RunQuery(string QueryString)
        {
            DataTable t1 = helper.RunQuery(QueryString);
            return t1;
        }

        protected void RegisterScript(string name, string script)
        {            
            Type type = this.GetType();
            ClientScriptManager cs = this.Page.ClientScript;
            // The check is keyed by the page's runtime type plus name, so a second call with the
            // same name is skipped and the first script wins.
            if (! cs.IsStartupScriptRegistered(type, name))
            {
                cs.RegisterStartupScript(type, name, script, true);
            }
        }

        protected void UpdateData(string TableName, List<DataItem> values, List<DataItem> keys)
        {
            helper.UpdateData(TableName, values, keys);
        }

        /// <summary>
        /// Returns whatever helper.InsertData gives back for keyName, unchanged.
        /// </summary>
        protected object InsertData(string TableName, List<DataItem> values, string keyName)
        {
            return helper.InsertData(TableName, values, keyName);
        }
    }
}
