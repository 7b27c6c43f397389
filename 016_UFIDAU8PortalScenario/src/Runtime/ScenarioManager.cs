/*
 * Opens work scenarios as portal tab pages or modal editors, builds docked panes from view parts
 * and broadcasts messages to every open tab's scenario. A single shared ScenarioManager is reached
 * through Instance, and the main view must be registered before any pane or tab work, because
 * PaneSummer is read from that view's layout manager. Showing a scenario runs in a fixed order:
 * the before-switch subscribers run, the tab container is built and attached, the scenario is
 * shown, the after-switch subscribers run, and the scenario is then recorded as the active one.
 */
namespace UFIDA.U8.Portal.Scenario.Runtime {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using UFIDA.U8.Portal.Common.Communication;
    using UFIDA.U8.Portal.Common.Core;
    using UFIDA.U8.Portal.Common.Utils;
    using UFIDA.U8.Portal.Framework;
    using UFIDA.U8.Portal.Framework.Internals;
    using UFIDA.U8.Portal.Framework.Layouts;
    using UFIDA.U8.Portal.Framework.Layouts.Containers;
    using UFIDA.U8.Portal.Framework.MainFrames;
    using UFIDA.U8.Portal.Framework.Utils;
    using UFIDA.U8.Portal.ModalPage;
    using UFIDA.U8.Portal.Scenario.Common;
    using UFIDA.U8.Portal.Scenario.Common.Entities;
    using UFIDA.U8.Portal.TabModule;

    public class ScenarioManager
    {
        /// <summary>
        /// Backing fields for the two events: each holds the combined delegate chain of its
        /// subscribers, and is null when there are none.
        /// </summary>
        private ScenarioSwitchRequestHandler BeforeScenarioSwitchHandler;
        private ScenarioSwitchRequestHandler AfterScenarioSwitchHandler;
        private static ScenarioManager instance = null;
        /// <summary>
        /// Subscribing and unsubscribing are lock-free. Each accessor builds a new chain from a
        /// snapshot of the field and swaps it in with CompareExchange only if the field still holds
        /// that snapshot. If another thread changed the field in between, the returned value
        /// differs from the snapshot, so the loop retries with that newer chain and no concurrent
        /// add or remove is lost.
        /// </summary>
        public event ScenarioSwitchRequestHandler BeforeScenarioSwitch {
            add {
                ScenarioSwitchRequestHandler preHandler;
                ScenarioSwitchRequestHandler newHandler = BeforeScenarioSwitchHandler;
                do {
                    preHandler = newHandler;
                    ScenarioSwitchRequestHandler tmpHandler = (ScenarioSwitchRequestHandler)Delegate.Combine(preHandler, value);
                    newHandler = Interlocked.CompareExchange(ref BeforeScenarioSwitchHandler, tmpHandler, preHandler);
                } while (newHandler != preHandler);
            }
            remove {
                ScenarioSwitchRequestHandler preHandler;
                ScenarioSwitchRequestHandler newHandler = BeforeScenarioSwitchHandler;
                do {
                    preHandler = newHandler;
                    ScenarioSwitchRequestHandler tmpHandler = (ScenarioSwitchRequestHandler)Delegate.Remove(preHandler, value);
                    newHandler = Interlocked.CompareExchange(ref BeforeScenarioSwitchHandler, tmpHandler, preHandler);
                } while (newHandler != preHandler);
            }
        }

        public event ScenarioSwitchRequestHandler AfterScenarioSwitch {
            add {
                ScenarioSwitchRequestHandler preHandler;
                ScenarioSwitchRequestHandler newHandler = AfterScenarioSwitchHandler;
                do {
                    preHandler = newHandler;
                    ScenarioSwitchRequestHandler tmpHandler = (ScenarioSwitchRequestHandler)Delegate.Combine(preHandler, value);
                    newHandler = Interlocked.CompareExchange(ref AfterScenarioSwitchHandler, tmpHandler, preHandler);
                } while (newHandler != preHandler);
            }
            remove {
                ScenarioSwitchRequestHandler preHandler;
                ScenarioSwitchRequestHandler newHandler = AfterScenarioSwitchHandler;
                do {
                    preHandler = newHandler;
                    ScenarioSwitchRequestHandler tmpHandler = (ScenarioSwitchRequestHandler)Delegate.Remove(preHandler, value);
                    newHandler = Interlocked.CompareExchange(ref AfterScenarioSwitchHandler, tmpHandler, preHandler);
                } while (newHandler != preHandler);
            }
        }
                

        /// <summary>
        /// Creates the shared instance on first read. After ResetInstance, the next read creates a
        /// fresh manager, and handlers subscribed to the old one stay with the old one.
        /// </summary>
        public static ScenarioManager Instance {
            get {
                if (instance == null) {
                    instance = new ScenarioManager();
                }

                return instance;
            }
        }

        public void ResetInstance() {
            instance = null;
        }

        /// <summary>
        /// Requires RegsiterMainView to have run first, and the frame's layout manager to be the
        /// concrete LayoutManager. Otherwise the as-cast yields null and reading PaneSummer throws.
        /// </summary>
        public PaneSummer PaneSummer {
            get {
                return (MainView.MainFrame.Advisor.LayoutManager
                    as UFIDA.U8.Portal.Concrete.Layouts.LayoutManager).PaneSummer;
            }
        }

        public IMainView MainView { get; private set; }

        public void RegsiterMainView(UFIDA.U8.Portal.Framework.MainFrames.IMainView mainView) {
            MainView = mainView;
        }

        public bool IsRedirect { get; set; }

        /// <summary>
        /// Does nothing for a null scenario. The order matters: before-switch subscribers run
        /// before the tab exists, and after-switch subscribers run only once Show has returned. The
        /// scenario becomes ScenarioMiner.ActiveScenario and loses its FirstLayout flag only after
        /// both events have run.
        /// </summary>
        public void ShowWorkScenario(IScenario scenario, string menuID, 
            IEditorPart editorPart, object input, bool fromUserClick, bool isModal) {
            DBG.DbgTrace("ShowWorkScenario start");
            if (scenario == null) {
                return;
            }

            DBG.DbgTrace("切换场景前 start");
            FireBeforeScenarioSwitch(scenario);
            DBG.DbgTrace("切换场景前 end");
            
            DBG.DbgTrace("生成一个页签 start");
            AttachScenarioContainer(scenario, menuID, editorPart, input, fromUserClick, isModal);
            DBG.DbgTrace("生成一个页签 end");
            
            DBG.DbgTrace("显示场景 start");
            scenario.Show();
            DBG.DbgTrace("显示场景 end");

            DBG.DbgTrace("切换场景后 start");
            FireAfterScenarioSwitch(scenario);
            DBG.DbgTrace("切换场景后 end");

            ScenarioMiner.ActiveScenario = scenario;

            scenario.FirstLayout = false;
            DBG.DbgTrace("ShowWorkScenario end");
        }

        /// <summary>
        /// Wraps the part's ViewPane, built with the part's own site advisor and scenario, in a
        /// Pane titled with the part's Text. The pane is not attached anywhere; AttachViewPart adds
        /// it to PaneSummer.
        /// </summary>
        public IPane CreatePane(ViewPart viewPart, DockState state) {
            ViewPane viewPane = UFIDA.U8.Portal.Framework.Utils.ViewPartBuilder.CreateViewPane(viewPart,
                viewPart.Site.Advisor, viewPart.Scenario);

            IPane pane = new Pane() {
                Content = viewPane,
                DockState = state,
                Title = viewPart.Text
            };

            return pane;
        }

        public IPane AttachViewPart(ViewPart viewPart, DockState dockState) {
            IPane pane = CreatePane(viewPart, dockState);
            PaneSummer.AddPane(pane);
            return pane;
        }

        #region internal methods

        /// <summary>
        /// Because of the as-cast, a scenario that is not a WorkScenario arrives as null, and the
        /// public overload then returns without showing anything. Both internal overloads open the
        /// tab without an editor part or input and never as modal; this one also treats the request
        /// as a user click.
        /// </summary>
        internal void ShowWorkScenario(IScenario scenario, IMainFrameAdvisor portalAdvisor, string menuID) {
            ShowWorkScenario(scenario as WorkScenario, menuID, null, null, true, false);
        }

        internal void ShowWorkScenario(IScenario scenario, IMainFrameAdvisor portalAdvisor, string menuID, 
            bool fromUserClick) {
            ShowWorkScenario(scenario as WorkScenario, menuID, null, null, fromUserClick, false);
        }

        #endregion

        /// <summary>
        /// The tab title comes from the editor part's input provider applied to input, falls back
        /// to the part's Text, and stays empty when there is no editor part.
        /// </summary>
        private void AttachScenarioContainer(IScenario scenario, string menuID, 
            IEditorPart editorPart, object input, bool fromUserClick, bool isModal) {
            System.Windows.Controls.Control containerControl = scenario.ScenarioContainer as System.Windows.Controls.Control;
            string title = "";
            if (editorPart != null) {
                if (editorPart.InputProvider != null) {
                    title = editorPart.InputProvider.GetText(input);
                }
                else {
                    title = editorPart.Text;
                }
            }
            DockPanel dockPanel = new DockPanel();
            DBG.DbgTrace("DockPanel dockPanel = new DockPanel();");
            // With LastChildFill, the child added last takes the remaining space. That child is
            // normally the scenario container, placed after the toolbar; when the container is not
            // a Control, the toolbar becomes the last child and fills the panel itself.
            dockPanel.LastChildFill = true;
            dockPanel.Children.Add(scenario.ToolBarContainer.ContainerControl);
            DBG.DbgTrace("dockPanel.Children.Add(scenario.ToolBarContainer.ContainerControl);");

            if (containerControl != null) {
                dockPanel.Children.Add(containerControl);
            }
            DBG.DbgTrace("if (containerControl != null) dockPanel.Children.Add(containerControl);");

            TabPage t = new TabPage(editorPart, dockPanel, input, scenario);
            DBG.DbgTrace(" TabPage page = new TabPage(editorPart, dockPanel, input, scenario);");
            scenario.TabPage = t;
            scenario.MenuID = menuID;
            t.FromUserClick = fromUserClick;
            t.Title = title;
            t.IsModal = isModal;
            // A modal page goes only to ModalPageManager. It is neither added to PaneSummer nor
            // announced through openSLTab.
            if (t.IsModal) {
                ModalPageManager.Instance.OpenModalEditor(t);
            }
            else {
                DBG.DbgTrace("begin this.PaneSummer.AddTabPage(t) ");
                this.PaneSummer.AddTabPage(t);
                DBG.DbgTrace("end this.PaneSummer.AddTabPage(t) ");
                DBG.DbgTrace("silverlight 页签 调用openSLTab begin");
                // Passes the menu ID, the title, the scenario's subsystem and ID, and the click
                // flag to openSLTab through HtmlProxy. This happens right after the page has been
                // added to PaneSummer.
                HtmlProxy.Invoke("openSLTab", 
                    menuID, title, "SLBiz", "", 
                    scenario.SubSystem, scenario.ID, fromUserClick);
                DBG.DbgTrace("silverlight 页签 调用openSLTab end");
            }
        }

        /// <summary>
        /// Matches the signature of AddTabPage, so that method can be used as its target.
        /// </summary>
        public delegate void AsyncHandler(TabPage t);

        /// <summary>
        /// Blocks the calling thread for 3000 ms before adding the page to PaneSummer.
        /// </summary>
        private void AddTabPage(TabPage t) {
            DBG.DbgTrace("AddTabPage 开始10s延迟 ");
            System.Threading.Thread.Sleep(3000);
            DBG.DbgTrace("AddTabPage 结束10s延迟 ");
            this.PaneSummer.AddTabPage(t);
            DBG.DbgTrace("end this.PaneSummer.AddTabPage(t) ");
        }
        public delegate void ScenarioSwitchRequestHandler(ScenarioSwitchEventArgs eventArgs);

        /// <summary>
        /// Each invocation gets a new ScenarioSwitchEventArgs, and every subscriber in the chain
        /// receives that same object.
        /// </summary>
        private void FireBeforeScenarioSwitch(IScenario scenario) {
            if (BeforeScenarioSwitchHandler != null) {
                ScenarioSwitchEventArgs eventArgs = new ScenarioSwitchEventArgs(scenario);
                BeforeScenarioSwitchHandler(eventArgs);
            }
        }

        private void FireAfterScenarioSwitch(IScenario scenario) {
            if (AfterScenarioSwitchHandler != null) {
                ScenarioSwitchEventArgs eventArgs = new ScenarioSwitchEventArgs(scenario);
                AfterScenarioSwitchHandler(eventArgs);
            }
        }

        /// <summary>
        /// Stamps the menu ID on the new scenario. AttachScenarioContainer sets MenuID again from
        /// its own argument when the scenario is shown.
        /// </summary>
        internal IScenario CreateScenario(ScenarioEntity scenarioEntity, string menuId) {
            IScenario scenario = ScenarioBuilder.Instance.CreateScenario(scenarioEntity);
            scenario.MenuID = menuId;
            return scenario;
        }

        /// <summary>
        /// 使用IMessage传递消息
        /// </summary>
        public void PublishMessage(string cSenderID, string cMsgType, string cMsgInfo) {
            // A single Message instance, carrying cMsgInfo as its Source, is passed to the
            // scenario of each open tab page, so every recipient sees the same object. If
            // PaneSummer returns no page list, nothing is delivered.
            Message message = new Message(cSenderID, cMsgType);
            message.Source = cMsgInfo;
            IList<ITabPage> pages = ScenarioManager.Instance.PaneSummer.GetTabPages();
            if (pages != null) {
                foreach (ITabPage page in pages) {
                    page.Scenario.PublishMessage(message);
                }
            }
        }
    }
}
