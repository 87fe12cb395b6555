/*
 * Drives the top bar. On enable it finds the shop navigation button by a fixed hierarchy path.
 * Every frame it asks the user-status manager to refresh the display, and Dispatch uses the view's
 * one-argument Display.
 */
using UnityEngine;

public class TopBarController : Controller<UserStatusModel>
{
	public TopBarView view;
	NavigateTo shopToggle_;

	public TopBarController()
	{
	}

	public UserStatusModel model{get;set;}
	void OnEnable()
	{
		GameObject go = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
		if (go != null)
		{
			shopToggle_ = go.GetComponent<NavigateTo>();
		}
	}
	void Update()
	{
		UserStatusManager.Instance.UpdateRefreshDisplay();
	}

	public override void Dispatch(UserStatusModel data)
	{
		view.Display(data);
	}

	public void GotoShopBuyItem()
	{
		// shopToggle_ stays null if the button path was not found on enable.
		shopToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.ShopBuyItem, null, true, "", true, true);
	}
}
