/*
 * Checks whether a tab page for a given menu and scenario is already open. It compares a combined
 * hash of the menu ID and scenario ID with the same hash computed for each open tab page. When it
 * finds one, it hands that page back through a ref parameter.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.Scenario.Runtime {
    public class PageShowUtil {
        public static int getTotalPageCount(IScenario scenario) {
            return 0;
        }

        /// <summary>
        /// has used open this page
        /// </summary>
        public static bool hasOpennedThisPageByUserClick(int thisHashCode, ref ITabPage docPane, IScenario scenario) {
            // Tab pages come from ScenarioManager.Instance.PaneSummer. A null result is treated as
            // no open pages.
            IList<ITabPage> tabPages = ScenarioManager.Instance.PaneSummer.GetTabPages();

            if (tabPages != null) {
                foreach (ITabPage tabPage in tabPages) {
                    int inwardHashCode = PageShowUtil.getHashCodeInward(tabPage.MenuID, tabPage.Scenario.ID);

                    // A match needs an equal hash and the same design-time flag. The same menu
                    // open at design time and at runtime counts as two pages. The first match is
                    // returned.
                    if (thisHashCode == inwardHashCode && scenario.AtDesignTime == tabPage.Scenario.AtDesignTime) {
                        docPane = tabPage;
                        return true;
                    }
                }
            }

            // On no match the ref argument is reset to null, so callers never keep a stale page.
            docPane = null;
            return false;
        }

        public static bool hasOpennedThisPageByUserClick(ref ITabPage tabPageExpected, string scenarioId, bool atDesignTime) {
            return false;
        }

        /// <summary>
        /// 得到 menuId 和 scenarioId 的 hash
        /// </summary>
        public static int getHashCodeInward(string menuID, string scenarioID) {
            // Adds the two string hashes; overflow wraps in the default unchecked context.
            // Swapping the arguments gives the same value. A null argument throws
            // NullReferenceException.
            return menuID.GetHashCode() + scenarioID.GetHashCode();

        }
    }
}
