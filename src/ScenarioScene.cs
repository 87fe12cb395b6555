/*
 * Loads the scenario screen by passing its model, cast to BattleLoadModel, to ScenarioController.
 */
using UnityEngine;

public class ScenarioScene : UIScene
{
	public override void Load(IModel data)
	{
		var controller = GetComponent<ScenarioController>();
		controller.Dispatch((BattleLoadModel)data);
	}
}
