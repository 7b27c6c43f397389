using System.Windows;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.TabModule
{
    /// <summary>
    /// A business page: the editor opened for an input in a scenario, and the element that shows it.
    /// It is shown as a tab by PaneSummer, or as a modal window.
    /// </summary>
    public class TabPage : ITabPage
    {
        public TabPage(IEditorPart editorPart, UIElement content, object input, IScenario scenario)
        {
            EditorPart = editorPart;
            Content = content;
            Input = input;
            Scenario = scenario;
        }

        public IEditorPart EditorPart { get; private set; }

        public object Input { get; private set; }

        public object Content { get; private set; }

        public IScenario Scenario { get; private set; }

        /// <summary>
        /// The menu the page was opened for: its scenario's.
        /// </summary>
        public string MenuID
        {
            get { return Scenario == null ? null : Scenario.MenuID; }
        }

        public string Title { get; set; }

        public bool IsModal { get; set; }

        public bool FromUserClick { get; set; }
    }
}
