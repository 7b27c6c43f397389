// Stand-in for the portal shell's toolbar container (UFIDA.U8.Portal.Framework.Viewers), which is not
// in the repository: the toolbar docked on top of a page.
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.Portal.Framework.Viewers
{
    public interface IToolBarContainer
    {
        UIElement ContainerControl { get; }
    }

    public class ToolBarContainer : IToolBarContainer
    {
        private readonly ToolBar toolBar = new ToolBar();

        public ToolBarContainer()
        {
            DockPanel.SetDock(toolBar, Dock.Top);
        }

        public UIElement ContainerControl
        {
            get { return toolBar; }
        }
    }
}
