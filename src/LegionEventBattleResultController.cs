/*
 * Controller for the battle result screen. Dispatch keeps the model and forwards it to the view,
 * and the back button returns to the legion event top screen for the same event.
 */
using UnityEngine;
using UnityEngine.UI;



public class LegionEventBattleResultController : Controller<LegionEventBattleResultModel>, IView<LegionEventBattleResultModel>{
	private LegionEventBattleResultModel				data_;
	public	LegionEventBattleResultView					View;

	private void OnEnable() {
		if(UISceneManager.Instance != null) {
			UISceneManager.Instance.NavigationUI(true);
		}
	}

	public override void Dispatch(LegionEventBattleResultModel data) {
		data_ = data;
		Display(data);
	}

	public void Display(LegionEventBattleResultModel data) {
		View.Display(data);
	}
	public void OnClickBackButton() {

		// Reads data_, so Dispatch must have run first. Only legion_event_id is carried into the
		// new top model.
		LegionEventTopModel model = new LegionEventTopModel();
		model.legion_event_id = data_.legion_event_id;
		UISceneManager.Instance.Transition(UIScene.Id.LegionEventTop, model);
	}

}
