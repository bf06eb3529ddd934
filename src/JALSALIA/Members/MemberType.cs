/*
 * Defines the member kinds whose numeric values are stored in App_Member.Type, plus an exception
 * for a user name already in use.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>成员类型（也是成员XML的元素名）</summary>
    public enum MemberType
    {
        /// <summary>部门</summary>
        Dept,
        /// <summary>岗位</summary>
        Station,
        /// <summary>人员</summary>
        Personnel,
        /// <summary>角色</summary>
        Role,
        /// <summary>用户组</summary>
        Group
    }

    /// <summary>用户名已被其他人员使用</summary>
    public class RepeatedUserNameException : Exception
    {
        /// <summary>
        /// The message embeds the user name as given.
        /// </summary>
        public RepeatedUserNameException(string userName)
            : base("用户名“" + userName + "”已经存在！")
        {
        }
    }
}
