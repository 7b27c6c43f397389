// Part of the portal host stand-in (the portal shell is not in the repository): the main view, main
// frame, advisor and login that the scenario runtime reads.
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.Portal.Framework.Layouts;
using UFIDA.U8.Portal.Framework.MainFrames;

namespace PortalHost
{
    public class PortalFrame : IMainView, IMainFrame, IMainFrameAdvisor, ILogin
    {
        public PortalFrame(ILayoutManager layoutManager, UserData user)
        {
            LayoutManager = layoutManager;
            LoginUserData = user;
        }

        public IMainFrame MainFrame
        {
            get { return this; }
        }

        public IMainFrameAdvisor Advisor
        {
            get { return this; }
        }

        public ILogin Login
        {
            get { return this; }
        }

        public ILayoutManager LayoutManager { get; private set; }

        public UserData LoginUserData { get; private set; }
    }
}
