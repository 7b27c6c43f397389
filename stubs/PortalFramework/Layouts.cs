// Stand-in for the portal shell's layout contracts (UFIDA.U8.Portal.Framework.Layouts and
// .Layouts.Containers), which are not in the repository: where a view docks, the layout manager's
// contract, and the pane that shows a side view.
using System.Windows.Controls;

namespace UFIDA.U8.Portal.Framework.Layouts
{
    /// <summary>A dock position given relative to another view (RefId) and that view's own position.</summary>
    public class DockState
    {
        public DockState(string refId, DockState stateOfRef)
        {
            RefId = refId;
            StateOfRef = stateOfRef;
        }

        public string RefId { get; private set; }

        public DockState StateOfRef { get; private set; }
    }

    public interface ILayoutManager
    {
        bool EditorAreaVisible { get; set; }
        void AddView(string viewId, DockState state);
        void AddView(string viewId, DockState state, bool visible, bool autohide);
        void AddViewPlackholder(string viewId, DockState state);
        void ToggleAutoHide(string instanceID, bool hidden);
    }
}

namespace UFIDA.U8.Portal.Framework.Layouts.Containers
{
    /// <summary>The pane content that shows a side view's control.</summary>
    public class ViewPane : ContentControl
    {
    }
}
