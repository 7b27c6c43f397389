/*
 * Wraps a scenario entity as a work scenario whose container is a new EditorScenarioContainer
 * pointing back at it; DoAction returns false for every action type.
 */
using UFIDA.U8.Portal.Scenario.Common.Entities;
using UFIDA.U8.Portal.Scenario.Runtime;

namespace UFIDA.U8.Portal.Viewers.DockingLayout
{
	/// <summary>
	/// 编辑器类型的scenario
	/// </summary>
	public class EditorScenario : WorkScenario
	{
		public EditorScenario(ScenarioEntity scenarioEntity)
		{
			this.ScenarioEntity = scenarioEntity;
			this.ScenarioContainer = new EditorScenarioContainer();
			// Back-reference that lets the container reach its owning scenario.
			this.ScenarioContainer.Scenario = this;
		}

		public override bool DoAction(string actionType)
		{						
			bool result = false;
			switch (actionType)
			{				
				case "LayoutSave":					
				case "LayoutResume":

					break;				
				default:
					break;
			}
			return result;
		}		
	}
}
