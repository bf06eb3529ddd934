using System;
using System.Web;

namespace AuditingSystem
{
    public static class Helper
    {

        private static readonly object _lockobject;


        static Helper()
        {
            _lockobject = new object();
        }

        public static string accountCreator()
        {
            string strNumber;
            lock (_lockobject)
            {
                strNumber = DateTime.Now.ToString("yyyyMMddHHmmssffffff");
            }
            return strNumber;
        }


    }




}
