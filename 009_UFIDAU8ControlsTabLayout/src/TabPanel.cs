/*
 * Subclasses the WPF primitive tab panel; all arranging of tab headers comes from the base class,
 * since both members shown here have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.Controls.TabLayout
{
    /// <summary>
    /// 为TabControl上部绘制排列TabItem的Panel，该Panel负责处理TabItem滚动逻辑
    /// </summary>
    public class TabPanel : System.Windows.Controls.Primitives.TabPanel
    {
        /// <summary>
        /// TabPanel构造
        /// </summary>
        public TabPanel()
        {
        }

        private void AdjustFirstDisplayIndex()
        {   
        }
    }
}
