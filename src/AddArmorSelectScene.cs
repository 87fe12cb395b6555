/*
 * Scene entry that hands the incoming model, cast to AddArmorSelectModel, to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddArmorSelectScene : UIScene {

    // ゲーム実行中のコントローラへの参照
    public AddArmorSelectController controller = null;

	override public void Load(IModel data) {
        controller.Dispatch((AddArmorSelectModel)data);
	}
}
