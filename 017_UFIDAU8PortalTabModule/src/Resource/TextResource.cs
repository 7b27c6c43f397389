/*
 * Supplies the context menu's captions as static getters. Each getter returns a fixed Chinese
 * literal, so the captions stay the same whatever the culture is, and nothing can change them at
 * run time.
 */
namespace UFIDA.U8.Portal.TabModule.Resource
{
    /// <summary>
    /// Texts of the tab module's context menu.
    /// </summary>
    public static class TextResource
    {
        public static string CM_Floating { get { return "浮动"; } }
        public static string CM_Dockable { get { return "停靠"; } }
        public static string CM_AutoHide { get { return "自动隐藏"; } }
        public static string CM_Hide { get { return "隐藏"; } }
        public static string OneClose { get { return "关闭"; } }
        public static string AllClose { get { return "全部关闭"; } }
        public static string OtherClose { get { return "关闭其他"; } }
    }
}
