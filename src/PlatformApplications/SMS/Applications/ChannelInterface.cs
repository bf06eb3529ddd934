using System.Xml.Linq;

namespace Applications.SMS
{
    /// <summary>
    /// Base for SMS channels. Each channel reads its own settings from the XElement passed to
    /// Initialization.
    /// </summary>
    public abstract class ChannelInterface
    {
        public abstract void Initialization(XElement section);

        public int TaskIDMinNumber { get; private set; }

        public int TaskIDMaxNumber { get; private set; }

        /// <summary>
        /// The only way to set the task ID range, because both setters are private. Values are
        /// stored exactly as given.
        /// </summary>
        public void baseInitialization(int taskIDMinNumber, int taskIDMaxNumber)
        {
            TaskIDMaxNumber = taskIDMaxNumber;
            TaskIDMinNumber = taskIDMinNumber;
        }

        /// <summary>
        /// 发送消息：
        /// </summary>
        /// <param name="mo">需发送的消息</param>
        /// <returns>返回 发送消息时，实际发送方法的返回值</returns>
        public abstract int Send(Message mo);

        /// <summary>
        /// 判断：消息是否发送成功
        /// </summary>
        /// <param name="re">Send()的返回值int</param>
        /// <returns>返回 bool</returns>
        public abstract bool IsSendSuccess(int re);

        /// <summary>
        /// Returns the messages currently available from the channel.
        /// </summary>
        public abstract Message[] Receive();

        /// <summary>
        /// 获取消息发送返回值 描述
        /// </summary>
        /// <param name="re">Send()的返回值int</param>
        /// <returns>返回 string</returns>
        public abstract string GetReturnDescribeByReturn(int re);
    }
}
