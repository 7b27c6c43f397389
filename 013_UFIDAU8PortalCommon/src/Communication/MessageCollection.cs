/*
 * Keeps a list of distinct objects, where adding an object returns its index in the list.
 */
using System.Collections.Generic;

namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageCollection
    {
        private List<object> lists = new List<object>();
        public MessageCollection()
        {
        }
        /// <summary>
        /// 当添加消息类型时是否会返回已存在消息类型的索引
        /// </summary>
        public int Add(object value)
        {
            // i counts the positions passed. If a stored object equals value, its index is
            // returned and nothing is added; otherwise value is appended. For ["A","B"], Add("B")
            // returns 1 and Add("C") returns 2.
            int i = 0;
            foreach (object obj in lists)
            {
                if (!obj.Equals(value))
                {
                    i++;
                }
                else
                {
                    return i;
                }
            }
            lists.Add(value);
            return lists.IndexOf(value);
        }
        public List<object> Collection
        {
            get
            {
                return lists;
            }
        }
    }
}
