/*
 * Maps layout key strings to assembly-qualified type names and creates scenario objects from
 * entities by reflection. Access goes through a lazily created single instance, whose constructor
 * fills the map.
 */
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.Scenario.Common.Entities;

namespace UFIDA.U8.Portal.Scenario.Runtime {
    /// <summary>
    /// 场景构建器。目前只实现了停靠类型的场景构建。
    /// </summary>
    public class ScenarioBuilder {
        private Dictionary<string, string> scenairoType;
        private static ScenarioBuilder instance;

        private ScenarioBuilder() {
            // Three keys are registered, and two of them map to the same type name.
            scenairoType = new Dictionary<string, string>();
            scenairoType.Add("FlowingLayout", "UFIDA.U8.Portal.Viewers.FlowLayout.HomeScenario,UFIDA.U8.Portal.Viewers.FlowLayout");
            scenairoType.Add("DockingLayout", "UFIDA.U8.Portal.Viewers.DockingLayout.EditorScenario,UFIDA.U8.Portal.Viewers.DockingLayout");
            scenairoType.Add("FlowingLayoutMonitor", "UFIDA.U8.Portal.Viewers.FlowLayout.HomeScenario,UFIDA.U8.Portal.Viewers.FlowLayout");
        }

        /// <summary>
        /// 根据类型字符串得到类全称
        /// </summary>
        public string GetScenarioType(string key) {
            // An unknown key yields an empty string rather than an exception.
            if (scenairoType.ContainsKey(key)) {
                return scenairoType[key];
            }
            return string.Empty;
        }

        /// <summary>
        /// ScenarioBuilder单例属性
        /// </summary>
        public static ScenarioBuilder Instance {
            get {
                // Created on first access and reused afterwards.
                if (instance == null) {
                    instance = new ScenarioBuilder();
                }
                return instance;
            }
        }

        /// <summary>
        /// 根基场景实体创建场景。
        /// </summary>
        public IScenario CreateScenario(ScenarioEntity scenarioEntity) {
            // Every entity becomes the docking layout's EditorScenario, whatever its Type; the type
            // is taken from the type-name map.
            System.Type type = System.Type.GetType(GetScenarioType("DockingLayout"), true);
            // Type.GetType was called with throwOnError true, so it throws if the name cannot be
            // resolved. The entity is passed as the only constructor argument, so the type needs a
            // constructor that accepts a ScenarioEntity, or CreateInstance throws.
            return (IScenario)System.Activator.CreateInstance(type, scenarioEntity);
        }
    }
}
