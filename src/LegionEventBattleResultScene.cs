/*
 * Casts the incoming model and passes it to the result controller.
 */
using UnityEngine;

public class LegionEventBattleResultScene : UIScene {
	public 	LegionEventBattleResultController			controller;
	public override void Load(IModel data) {
		controller.Dispatch( (LegionEventBattleResultModel)data );
	}
	
}
