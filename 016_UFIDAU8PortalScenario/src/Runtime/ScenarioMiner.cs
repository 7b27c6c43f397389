/*
 * Static registry that hands out one scenario object per menu ID. It builds the default business
 * scenario on the first request for a menu and caches it in MenuIDIScenarioMap until
 * ClearScenarioCache removes it. It also keeps the portal advisor and the active scenario as
 * shared static state. PortalAdvisor must be set before UserID is read. It must also be set before
 * scenarios are built if their views are to receive the advisor and the main frame. Creation runs
 * ScenarioHelper's default entity through ScenarioManager and then initializes the entity's views
 * against the new scenario.
 */
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.Framework.Utils;
using UFIDA.U8.Portal.Scenario.Common.Entities;
using UFIDA.U8.Portal.Scenario.Common.Helpers;

namespace UFIDA.U8.Portal.Scenario.Runtime {
    public class ScenarioMiner {

        public  const string EmptyScenarioID = "EF9D8A45-D5A3-4f18-A1F5-6464C9767C10";

        public  const string SingleViewScenarioID = "941190B5-74D4-4387-9F35-6F371A634247";

        /// <summary>
        /// Both maps stay null until first use, so readers must check for null.
        /// </summary>
        public static Dictionary<string, string> MenuIDScenarioIDMap = null;//菜单与场景的对应关系！
        public static Dictionary<string, IScenario> MenuIDIScenarioMap = null;//菜单与场景的对应关系！
       
        private static ILogin Login {
            get {
                return PortalAdvisor.Login;
            }
        }

        public static string UserID {
            get {
                // Throws if PortalAdvisor has not been set.
                return Login.LoginUserData.UserId;
            }
        }

        private static IMainFrameAdvisor portalAdvisor = null;
        public static IMainFrameAdvisor PortalAdvisor {
            get {
                return portalAdvisor;
            }
            set {
                portalAdvisor = value;
            }
        }
        
        private static IScenario activeScenario = null;
        public static IScenario ActiveScenario {
            get {
                return activeScenario;
            }
            set {
                activeScenario = value;
            }
        }

        public static IScenario GetScenario(string functionId) {
            return GetScenarioByID(functionId);
        }

        /// <summary>
        /// 以菜单 menuId 来获得对应的场景！
        /// </summary>
        private static IScenario GetScenarioByID(string  menuId) {
            IScenario scenario = null;
            ////首先是从场景集里取得 
            if (MenuIDIScenarioMap == null) {
                MenuIDIScenarioMap = new Dictionary<string, IScenario>();
            }
            // Throws ArgumentNullException for a null menuId.
            if (MenuIDIScenarioMap.ContainsKey(menuId)) {
                scenario = MenuIDIScenarioMap[menuId];
            }
            else {
                //没有的话，就创建一个业务场景
                scenario = CreateDefaultBizScenario(menuId);
                MenuIDIScenarioMap.Add(menuId, scenario);
            }
            return scenario;
        }


        /// <summary>
        /// 清除指定菜单的场景缓存
        /// </summary>
        public static void ClearScenarioCache(string  menuId) {
            // A null or empty menuId is ignored. Otherwise the entry is removed from both maps,
            // each only if that map exists and holds the key.
            if (string.IsNullOrEmpty(menuId)) {
                return;
            }
            else {
                if (MenuIDIScenarioMap != null && MenuIDIScenarioMap.ContainsKey(menuId)) {
                    MenuIDIScenarioMap.Remove(menuId);
                }
                if (MenuIDScenarioIDMap != null && MenuIDScenarioIDMap.ContainsKey(menuId)) {

                    MenuIDScenarioIDMap.Remove(menuId);
                }
            }
        }

        private static IScenario CreateDefaultBizScenario(string  menuId) {
            IScenario scenario = DigDefaultBizScenarioObject();
            if (scenario != null) {
                // The menu ID is stamped after creation; a null scenario is passed through
                // unchanged.
                scenario.MenuID = menuId;
            }
            return scenario;
        }
        
        /// <summary>
        /// 默认的场景
        /// </summary>
        public static IScenario DefaultBizScenario {
            get {
                // Builds a new scenario on every read; nothing is cached here.
                return DigDefaultBizScenarioObject();
            }
        }
       
        private static IScenario DigDefaultBizScenarioObject() {

            ScenarioEntity scenarioEntity = ScenarioHelper.BuildDefaultBizSenarioEntity();
            IScenario scenario = ScenarioManager.Instance.CreateScenario(scenarioEntity,string.Empty);
            // Passes the entity's own Views list, so any views attached to it while the scenario
            // was created get initialized against it.
            InitViewsThemselves(scenarioEntity.Views, scenario);
            return  scenario;
        }
       

       

        private static void InitViewsThemselves(System.Collections.IList viewParts,IScenario scenario) {
            // Each item is cast to ViewPart, so any other item type throws.
            foreach(ViewPart viewPart in viewParts)
            {
                // Site advisor and main frame are assigned only when an advisor exists. The
                // scenario assignment and Initialize always run, and both come after those
                // assignments.
                if(portalAdvisor!= null) {

                    (viewPart.Site as Site).Advisor = PortalAdvisor;
                    (viewPart.Site as Site).MainFrame = PortalAdvisor.MainFrame;
                }
                viewPart.Scenario = scenario;
                viewPart.Initialize();

            }

        }
        
        public ScenarioMiner() {

        }
    }
}
