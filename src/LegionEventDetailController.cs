/*
 * Passes the dispatched detail model straight to its view.
 */
using UnityEngine;
using UnityEngine.UI;





public class LegionEventDetailController : Controller<LegionEventDetailModel>, IView<LegionEventDetailModel>{
	public	LegionEventDetailView view;

	public override void Dispatch(LegionEventDetailModel data) {
		Display(data);
	}

	public void Display(LegionEventDetailModel data) {
		view.Display(data);
	}
}
