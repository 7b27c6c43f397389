/*
 * Carries the scenario involved in a scenario switch; it is set once in the constructor and
 * exposed read-only.
 */
using UFIDA.U8.Portal.Framework.MainFrames;

namespace UFIDA.U8.Portal.Scenario.Runtime {
    public class ScenarioSwitchEventArgs {
        private IScenario m_Scenario;

        public ScenarioSwitchEventArgs(IScenario scenario) {
            m_Scenario = scenario;
        }

        public IScenario Scenario {
            get {
                return m_Scenario;
            }
        }

    }
}
