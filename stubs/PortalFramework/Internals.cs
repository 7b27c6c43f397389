// Stand-in for the portal shell's page contract (UFIDA.U8.Portal.Framework.Internals), which is not in
// the repository: a page shown as a tab or as a modal window.
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.Framework.Internals
{
    public interface ITabPage
    {
        object Content { get; }
        string Title { get; }
        bool IsModal { get; set; }
        string MenuID { get; }
        IScenario Scenario { get; }
    }
}
