using System.Web;

namespace Applications.SMS
{
    /// <summary>
    /// 短信发送信息架构
    /// </summary>
    public struct Message
    {
        /// <summary>
        /// 进度Id
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 发送内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 发送号码
        /// </summary>
        public string mobile { get; set; }
    }
}
