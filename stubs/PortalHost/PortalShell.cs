// Part of the portal host stand-in (the portal shell is not in the repository): the main window with the
// work area, and the requests to open a menu entry (from the portal proxy, or the command line).
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using LicenceService;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Concrete.Layouts;
using UFIDA.U8.Portal.Framework.Commands;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.ModalPage;
using UFIDA.U8.Portal.Proxy;
using UFIDA.U8.Portal.Scenario.Runtime;
using UFIDA.U8.Portal.TabModule;

namespace PortalHost
{
    public class PortalShell : IPortalHost
    {
        private readonly PaneSummer paneSummer = new PaneSummer();
        private readonly LicMgr licMgr = new LicMgr();

        public PortalShell()
        {
            // The page functions come first: the parts' tracing asks the page isDebug on first use.
            PortalPage.Register(CloseNETabs);
            LayoutManager layoutManager = new LayoutManager();
            layoutManager.PaneSummer = paneSummer;
            PortalFrame frame = new PortalFrame(layoutManager, new UserData { UserId = Environment.UserName });
            ScenarioManager.Instance.RegsiterMainView(frame);
            ScenarioMiner.PortalAdvisor = frame;

            new PortalLicence(new LicenceClient()).Attach(licMgr, AuthMgr.getLoader());
            AutoLogout4NE.Instant.LogoutSubProductEventHandler += delegate { AuthMgr.getLoader().Remove("NE"); };

            paneSummer.TabPageClosed += OnPageClosed;
            ModalPageManager.Instance.PageCloseRequest += e => { OnPageClosed(e.Source); return false; };

            Window = new Window { Title = "Portal", Width = 1200, Height = 800, Content = paneSummer };
            Window.PreviewMouseDown += delegate { AutoLogout4NE.Instant.ResetNoOperatCount(); };
            Window.PreviewKeyDown += delegate { AutoLogout4NE.Instant.ResetNoOperatCount(); };
            PortalCommandOperator.Host = this;
        }

        public Window Window { get; private set; }

        /// <summary>
        /// Opens a menu entry: an open page of the menu is brought to the front; else the product's
        /// licence is taken, the entry's editor (named in idt.xml) is registered in the menu's scenario
        /// and opened as a tab or a modal page.
        /// </summary>
        public Command RunBusiness(IPortalCommandArgs args)
        {
            Command command = new Command(args);
            string menuId = args.MenuId;
            IScenario scenario = ScenarioMiner.GetScenario(menuId);
            ITabPage openPage = null;
            if (PageShowUtil.hasOpennedThisPageByUserClick(PageShowUtil.getHashCodeInward(menuId, scenario.ID), ref openPage, scenario))
            {
                paneSummer.ActivateTabPage(openPage);
                SetCurrentProduct(menuId);
                return command;
            }

            if (!licMgr.Add(args.SubSysID ?? string.Empty, menuId))
            {
                Trace.WriteLine("Menu " + menuId + " not opened: the licence for its product was refused.");
                ScenarioMiner.ClearScenarioCache(menuId);
                return command;
            }

            IEditorPart part = CreateEditorPart(menuId);
            if (part == null)
            {
                Trace.WriteLine("Menu " + menuId + " not opened: idt.xml names no editor for it.");
                licMgr.Remove(menuId);
                ScenarioMiner.ClearScenarioCache(menuId);
                return command;
            }
            WorkScenario workScenario = (WorkScenario)scenario;
            workScenario.SubSystem = args.SubSysID;
            workScenario.RegisterEditor(part);
            workScenario.OpenEditor(part.Id, args, menuId, args.FromUserClick, args.IsOpenModal);
            SetCurrentProduct(menuId);
            if (IsNEPage(menuId))
            {
                AutoLogout4NE.Instant.AddNETab();
            }
            return command;
        }

        private static IEditorPart CreateEditorPart(string menuId)
        {
            ICmdEntry entry;
            if (!CmdDictionary.Instance.TryGetValue(menuId, out entry))
            {
                return null;
            }
            Type type = Type.GetType(entry.TypeName + "," + entry.AssemblyName, true);
            return Activator.CreateInstance(type) as IEditorPart;
        }

        private void OnPageClosed(ITabPage page)
        {
            if (page == null)
            {
                return;
            }
            licMgr.Remove(page.MenuID);
            ScenarioMiner.ClearScenarioCache(page.MenuID);
            if (IsNEPage(page.MenuID))
            {
                AutoLogout4NE.Instant.RemoveNETab();
            }
        }

        private bool CloseNETabs()
        {
            foreach (ITabPage page in paneSummer.GetTabPages().Where(p => IsNEPage(p.MenuID)).ToList())
            {
                paneSummer.ClosePage(page);
            }
            return true;
        }

        /// <summary>
        /// Tells auto-logout which product the user works in (it reads the menu id's first two letters).
        /// </summary>
        private static void SetCurrentProduct(string menuId)
        {
            if (menuId != null && menuId.Length >= 2)
            {
                AutoLogout4NE.Instant.SetCurrentSubId(menuId);
            }
        }

        private static bool IsNEPage(string menuId)
        {
            return menuId != null && menuId.StartsWith("NE", StringComparison.OrdinalIgnoreCase);
        }
    }
}
