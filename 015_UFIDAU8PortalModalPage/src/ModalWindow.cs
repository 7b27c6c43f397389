using UFIDA.U8.Controls;
using UFIDA.U8.Portal.Framework.Internals;
namespace UFIDA.U8.Portal.ModalPage
{
    /// <summary>
    /// One stack entry, tying a shown page to its menu ID and the form showing it.
    /// </summary>
    public class ModalWindow
    {
        /// <summary>
        /// 对话框所属菜单
        /// </summary>
        public string MenuId { get; set; }
        /// <summary>
        /// 模式对话框页面。单据浏览界面或单据编辑界面
        /// </summary>
        public ITabPage Page { get; set; }
        /// <summary>
        /// 模式对话框窗口
        /// </summary>
        public Form Window { get; set; }
    }
}
