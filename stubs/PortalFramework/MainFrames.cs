// Stand-in for the portal shell's part and scenario contracts (UFIDA.U8.Portal.Framework.MainFrames),
// which are not in the repository: the main frame, its advisor and login, the scenario a page runs in,
// and the parts (editors and side views) a scenario hosts.
using System.Collections;
using System.Windows.Controls;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.Portal.Common.Communication;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Framework.Layouts;
using UFIDA.U8.Portal.Framework.Viewers;

namespace UFIDA.U8.Portal.Framework.MainFrames
{
    /// <summary>A work scenario: one business page, the container and toolbar it is shown with, and its messages.</summary>
    public interface IScenario
    {
        string ID { get; }
        string MenuID { get; set; }
        string SubSystem { get; }
        bool AtDesignTime { get; }
        bool FirstLayout { get; set; }
        IScenarioContainer ScenarioContainer { get; set; }
        IToolBarContainer ToolBarContainer { get; }
        ITabPage TabPage { get; set; }
        void Show();
        bool PublishMessage(IMessage message);
    }

    /// <summary>The kind of a scenario's layout.</summary>
    public enum ScenarioType
    {
        DockingLayout,
        FlowingLayout,
        FlowingLayoutMonitor
    }

    /// <summary>Hosts the editor control of a scenario.</summary>
    public interface IScenarioContainer
    {
        IScenario Scenario { get; set; }
        Control OpenEditor(IEditorPart editorPart, object input);
    }

    /// <summary>Where a part lives: the portal's advisor and main frame.</summary>
    public interface ISite
    {
        IMainFrameAdvisor Advisor { get; }
    }

    public class Site : ISite
    {
        public IMainFrameAdvisor Advisor { get; set; }

        public IMainFrame MainFrame { get; set; }
    }

    /// <summary>Base of the parts a scenario hosts.</summary>
    public abstract class AbstractPart
    {
        private ISite site = new Site();

        public IScenario Scenario { get; set; }

        public ISite Site
        {
            get { return site; }
            set { site = value; }
        }

        public string Text { get; set; }
    }

    /// <summary>A business editor: it builds the control a page shows for an input.</summary>
    public interface IEditorPart
    {
        string Id { get; }
        string Text { get; }
        ISite Site { get; }
        ILabelProvider InputProvider { get; }
        object CreatePartControl(object input);
    }

    public interface IViewPart
    {
    }

    /// <summary>A side view of a scenario; its control is shown in a pane beside the pages.</summary>
    public class ViewPart : AbstractPart, IViewPart
    {
        private IList views = new ArrayList();

        /// <summary>The view's child views.</summary>
        public IList Views
        {
            get { return views; }
            set { views = value; }
        }

        /// <summary>The control the view shows; Initialize builds it.</summary>
        public object InnerControl { get; protected set; }

        public virtual void Initialize()
        {
        }

        public virtual void ReleaseInnerControl()
        {
            InnerControl = null;
        }
    }

    public interface ILogin
    {
        UserData LoginUserData { get; }
    }

    public interface IMainFrameAdvisor
    {
        ILogin Login { get; }
        IMainFrame MainFrame { get; }
        ILayoutManager LayoutManager { get; }
    }

    public interface IMainFrame
    {
        IMainFrameAdvisor Advisor { get; }
    }

    public interface IMainView
    {
        IMainFrame MainFrame { get; }
    }
}
