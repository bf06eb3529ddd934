/*
 * Keeps one lazily created instance whose dictionary maps member-type codes to their display
 * labels.
 */
using System.Collections.Generic;
using System.Web;
using System.Data.Linq;
using System.Linq.Expressions;

namespace Applications.Examine{
    public class member_type_1 {
        //类变量，记载该对象是否已经被创建
        private static member_type_1  m =null;
        //静态方法，客户程序从此获得该类变量
        public static member_type_1 Instance(){         
            if (m==null){ 
                    m=new member_type_1();
            }
            return m;
        }
        /// <summary>
        /// Keys 0–3 and 5–8 only, with no 4. MemberType hands out this same dictionary, so a change
        /// by any caller is seen by all.
        /// </summary>
        private Dictionary<int, string> member_t = null;
        //构造方法，防止外部构造
        private  member_type_1  (){
            member_t= new Dictionary<int, string>();
            member_t.Add(0, "组织机构成员");
            member_t.Add(1, "所有人");
            member_t.Add(2, "除本人/本部门/本岗位/外所有人");
            member_t.Add(3, "本部门所有人");
            member_t.Add(5, "本部门负责人");
            member_t.Add(6, "其他部门负责人");
            member_t.Add(7, "本部门分管领导");
            member_t.Add(8, "单位分管领导");  
        }
        public Dictionary<int, string> MemberType
        {
            get {
                return member_t;
            }
        }
    }
}
