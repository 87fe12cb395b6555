/*
 * Updates the navigation bar badges from the user status.
 */
using UnityEngine;
using UnityEngine.UI;
using AW_GameInfoManager;

public class NavigationBarView : MonoBehaviour, IView<UserStatusModel>
{
	private const int onePlayGachaPoint = 100;

	public GameObject gachaBadge;
	public Text gachaBadgeNum;

	public GameObject friendReceiveBadge;
	public Text friendReceiveNum;

	public void Display(UserStatusModel data)
	{
		// The badge shows how many whole plays gacha_point pays for at 100 points each: 250 gives
		// 2, and anything under 100 hides the badge.
		int gachaValue = data.gacha_point / onePlayGachaPoint;
		if (gachaValue > 0) {
			gachaBadge.SetActive (true);
			gachaBadgeNum.text = gachaValue.ToString ();
		} else {
			gachaBadge.SetActive (false);
		}

		// One badge covers three counts and shows when any of them is above zero.
		if (UserStatusManager.Instance.FriendReceiveCount > 0 || UserStatusManager.Instance.PresentCount > 0 || GameInfoManager.Instance.getInfomationNewCount () > 0) {
			friendReceiveBadge.SetActive (true);
		} else {
			friendReceiveBadge.SetActive (false);
		}
	}
}
