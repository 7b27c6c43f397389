using System.Windows.Data;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 与一般的 Binding 不同之处在于，明确指定 Key，这样 ClipboardProcessor 就可以处理了。
    /// </summary>
    public class UFBinding : Binding
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UFBinding(string key)
        {
            // Key is stored apart from Path; this constructor leaves Path unset.
            this.Key = key;
        }

        /// <summary>
        /// 绑定的属性
        /// </summary>
        public string Key { get; set; }
    }
}
