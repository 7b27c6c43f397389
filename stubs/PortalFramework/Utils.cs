// Stand-in for the portal shell's view builder (UFIDA.U8.Portal.Framework.Utils.ViewPartBuilder), which
// is not in the repository: it wraps a side view's control into a pane.
using UFIDA.U8.Portal.Framework.Layouts.Containers;
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.Framework.Utils
{
    public static class ViewPartBuilder
    {
        public static ViewPane CreateViewPane(ViewPart viewPart, IMainFrameAdvisor advisor, IScenario scenario)
        {
            Site site = viewPart.Site as Site;
            if (site != null && site.Advisor == null)
            {
                site.Advisor = advisor;
            }
            if (viewPart.Scenario == null)
            {
                viewPart.Scenario = scenario;
            }
            if (viewPart.InnerControl == null)
            {
                viewPart.Initialize();
            }
            return new ViewPane { Content = viewPart.InnerControl };
        }
    }
}
