using System.Collections.Generic;
using System.Windows.Input;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 编辑模型
    /// </summary>
    public abstract class EditingModel
    {
        /// <summary>
        /// 回车键的指向
        /// </summary>
        public NavigateDerection EnterKeyDirection { set; get; }

        /// <summary>
        /// Tab键的指向
        /// </summary>
        public NavigateDerection TabKeyDirection { set; get; }
        /// <summary>
        /// 自动进入编辑模式
        /// </summary>
        internal bool AutoBeginEditing { set; get; }

        /// <summary>
        /// 一些自定义的进入编辑模式的键触发条件
        /// </summary>
        public List<Key> BeginEditingKeys { set; get; }
    }
}
