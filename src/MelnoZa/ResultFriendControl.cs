/*
 * Runs the friend-request page of a result: the other user's icon, name and card text, plus either
 * a selection page or a message page. SetFriendData stores two flags. When the user is already a
 * friend or the friend list is full, it switches to the message page with matching text through
 * OnRequestFriendEnd. PageShow picks the page from the same flags, and in the already-friend case
 * it completes at once through ErrorTap. NotFriend and ErrorTap both invoke the inspector event
 * and then the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ELMERIA.Util;

namespace melnoZa
{
	public class ResultFriendControl : MonoBehaviour
	{
		[SerializeField]
		private Text userInfomation = null;

		[SerializeField]
		private Text cardInfomation = null;

		[SerializeField]
		private Image icon = null;

		[SerializeField]
		private Text errorMessage = null;

		[SerializeField]
		private GameObject selectPage = null;

		[SerializeField]
		private GameObject errorPage = null;
		[SerializeField]
		private Text errorPageText = null;

		[SerializeField]
		private UnityEvent friendCompEvent = new UnityEvent();

		private System.Action feiendConpCallback;

		private bool isFriend;
		private bool userFriendMax;

		private void Start()
		{
			// Puts the page at the anchor origin when it starts.
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}

		public void SetFriendCallback(System.Action callback)
		{
			feiendConpCallback = callback;
		}

		public void SetErrorMessage(string message)
		{
			errorMessage.text = message;
		}

		public void PageShow()
		{
			if (isFriend)
			{
				selectPage.SetActive(false);
				errorPage.SetActive(true);
				errorPageText.text = "すでにフレンドです。";

				// In the already-friend case, completion fires right after the message is shown,
				// without waiting for a tap.
				ErrorTap();
			}
			else if (userFriendMax)
			{
				// No text is set here; the full-list message comes from the OnRequestFriendEnd
				// call made in SetFriendData.
				selectPage.SetActive(false);
				errorPage.SetActive(true);
			}
			else
			{
				selectPage.SetActive(true);
				errorPage.SetActive(false);
			}
		}

		public void OnRequestFriendEnd(MelnoZa.BattleExchangeFriendResultData friendResult)
		{
			// Each errorType maps to one message, and any value not listed falls to the generic
			// failure text at the end.
			if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.None)
			{
				errorPageText.text = "申請しました。";
			}
			else if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.FriendCurret)
			{
				errorPageText.text = "すでにフレンドです。";
			}
			else if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.NowFriendRequest)
			{
				errorPageText.text = "すでにフレンド申請を受けています。";
			}
			else if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.NowSelfFriendRequest)
			{
				errorPageText.text = "すでにフレンド申請済みです。";
			}
			else if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.UserFriendMax)
			{
				errorPageText.text = "フレンド数が最大なので、\n申請を送ることができません。";
			}
			else if (friendResult.errorType == MelnoZa.BattleExchangeFriendResultData.ErrorType.UserFriendRequestMax)
			{
				errorPageText.text = "フレンド申請数が最大なので、\n申請を送ることができません。";
			}
			else
			{
				errorPageText.text = "申請を送ることができませんでした。";
			}

			// Every result, including success, ends on the message page with the selection page
			// hidden.
			selectPage.SetActive(false);
			errorPage.SetActive(true);
		}

		public void NotFriend()
		{
			// The inspector event runs first, then the callback if one was set through
			// SetFriendData's caller.
			friendCompEvent.Invoke();
			if (feiendConpCallback != null)
			{
				feiendConpCallback();
			}
		}


		public void ErrorTap()
		{
			friendCompEvent.Invoke();
			if (feiendConpCallback != null)
			{
				feiendConpCallback();
			}
		}

		public void SetFriendData(Sprite icon, string userName, string cardName, bool isFriend, bool userFriendMax)
		{
			this.icon.sprite = icon;
			this.userInfomation.text = userName;
			this.cardInfomation.text = cardName;

			this.isFriend = isFriend;
			this.userFriendMax = userFriendMax;

			// This fills the message page ahead of PageShow, so the right text is there when the
			// page is shown.
			if (isFriend)
			{
				MelnoZa.BattleExchangeFriendResultData friend = new MelnoZa.BattleExchangeFriendResultData();
				friend.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.FriendCurret;
		
				selectPage.SetActive(false);
				errorPage.SetActive(true);

				OnRequestFriendEnd(friend);
			}

			// This check is separate from the one above. When both flags are true, the full-list
			// message overwrites the already-friend text.
			if (userFriendMax)
			{
				MelnoZa.BattleExchangeFriendResultData friend = new MelnoZa.BattleExchangeFriendResultData();
				friend.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.UserFriendMax;
		
				selectPage.SetActive(false);
				errorPage.SetActive(true);

				OnRequestFriendEnd(friend);
			}
		}
	
	
	}
}
