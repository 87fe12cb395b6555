/*
 * Shows the login manager's stored birth date and lets the user confirm it or return to editing.
 * Each button runs the model's callback when one is set; otherwise it goes back and, when that
 * back transition ends, opens the next scene with the same model.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAgeConfResultView : MonoBehaviour, IView<ShopBuyItemModel> {

	private ShopBuyItemModel data_;

	public Text year;
	public Text month;
	public Text day;

	public virtual void Display( ShopBuyItemModel data)
	{
		data_ = data;

		year.text = UserLoginManager.Instance.BirthYear;
		month.text = UserLoginManager.Instance.BirthMonth;
		day.text = UserLoginManager.Instance.BirthDay;
	}

	public void OnClickCancel()
	{
		if (data_.onCallAgeConfResultCancel != null) {
			data_.onCallAgeConfResultCancel(data_);
		} else {
			// Subscribing before Back lets the handler hear this transition's end; the handler
			// unsubscribes itself so it runs once.
			UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackClickCancel);
			UISceneManager.Instance.Back(true);
		}
	}

	public void CallBackClickCancel( UIScene s ) {
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackClickCancel);
		UISceneManager.Instance.Transition (UIScene.Id.PopupAgeConf, data_, true );
	}

	public void OnClickOk()
	{
		UserLoginManager.Instance.BirthFix = "1";
		if (data_.onCallAgeConfResultOk != null) {
			data_.onCallAgeConfResultOk(data_);
		} else {
			UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackClickOk);
			UISceneManager.Instance.Back(true);
		}
	}

	public void CallBackClickOk( UIScene s ) {
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackClickOk);
		UISceneManager.Instance.Transition (UIScene.Id.ShopBuyItemConf, data_, true );
	}

}
