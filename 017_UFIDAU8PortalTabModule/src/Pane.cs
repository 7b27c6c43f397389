using UFIDA.U8.Portal.Framework.Layouts;

namespace UFIDA.U8.Portal.TabModule
{
    /// <summary>
    /// A docked side pane.
    /// </summary>
    public interface IPane
    {
    }

    /// <summary>
    /// A side pane showing a view (Content) under a title, docked as DockState says.
    /// </summary>
    public class Pane : IPane
    {
        public object Content { get; set; }

        public DockState DockState { get; set; }

        public string Title { get; set; }
    }
}
