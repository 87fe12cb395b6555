/*
 * Collects battle result values from callers and hands them to two pages: an EXP and item page and
 * a friend-request page. Most setters only store values or forward them to ResultExpControl.
 * ResultShow pushes the stored values into both pages, shows the EXP page, starts its animation
 * and keeps the friend page hidden. MoveFrendPage then either opens the friend page or closes the
 * result and fires the friend page's completion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace melnoZa
{
	public class ResultControlManager : MonoBehaviour
	{
		public enum EventCondition
		{
			Idle,
			PageEnd,
			PageIn,
		}

		[SerializeField]
		private GameObject menuCanvas = null;

		[SerializeField]
		private GameObject frame = null;

		[SerializeField]
		private GameObject context = null;

		[SerializeField]
		private ResultExpControl pageExpItem = null;
		[SerializeField]
		private ResultFriendControl pageFriend = null;

		private string stageName = string.Empty;
		private string questName = string.Empty;
		private string friendName = string.Empty;
		private string cardName = string.Empty;
		private string skillName = string.Empty;

		private int getLC;

		private bool eventMode;
		private int getEventPoint;

		private Sprite icon;

		private bool useFriend;
		private bool isFriend;
		private bool userFriendMax;

		/// <summary>
		/// Resets useFriend so a result given no SetFriendData skips the friend page. It also hides
		/// the character entries on the EXP page.
		/// </summary>
		public void Init()
		{
			useFriend = false;
			pageExpItem.Init();
		}

		/// <summary>
		/// The callback is stored on the friend page, which calls it from NotFriend and ErrorTap.
		/// </summary>
		public void SetEventCompCallback(Action callback)
		{
			pageFriend.SetFriendCallback(callback);
		}

		public void SetExp(int currentLevel, int exp, int endexp, bool bonus = false, int bonusExp = 0)
		{
			pageExpItem.SetExp(currentLevel, exp, endexp, bonus, bonusExp);
		}

		public void SetFriendData(Sprite icon, string friendName, string cardName, string skillName, bool isFriend, bool userFriendMax)
		{
			// Marks that friend data exists, which MoveFrendPage requires before it opens the
			// friend page.
			useFriend = true;

			this.icon = icon;
			this.friendName = friendName;
			this.cardName = cardName;
			this.skillName = skillName;
			this.isFriend = isFriend;
			this.userFriendMax = userFriendMax;
		}

		public void SetInfomationData(string stageName, string questName)
		{
			this.stageName = stageName;
			this.questName = questName;
		}


		public void SetLC(int point)
		{
			getLC = point;
		}

		public void SetEventPoint(bool active, int point = 0)
		{
			eventMode = active;
			getEventPoint = point;
		}

		public void SetCaraDataFirst(ResultCharacterData data)
		{
			pageExpItem.SetFirstCharacterData(data);
		}

		public void SetCaraDataSecond(ResultCharacterData data)
		{
			pageExpItem.SetSecondCharacterData(data);
		}

		public void SetCaraDataThird(ResultCharacterData data)
		{
			pageExpItem.SetThirdCharacterData(data);
		}

		public void AddItemTexture(Sprite icon, int count)
		{
			pageExpItem.AddItemTexture(icon, count);
		}


		public void ResultShow()
		{
			menuCanvas.SetActive(true);

			// Stage and quest are joined with a newline into one label.
			string stage = stageName + "\n" + questName;
			pageExpItem.SetStageInfomation(stage);
			pageExpItem.SetLC(getLC);
			pageExpItem.SetActiveEventPoint(eventMode, getEventPoint);
			// Item entries must be added before this point, because this renders item page 0.
			pageExpItem.ItemPageChange(0);

			string frienddata = cardName + "\n" + skillName;
			// This is passed even when SetFriendData was not called. In that case the names are
			// empty strings and the icon is null.
			pageFriend.SetFriendData(icon, friendName, frienddata, isFriend, userFriendMax);

			frame.SetActive(true);
			context.SetActive(true);

			pageExpItem.gameObject.SetActive(true);
			pageExpItem.PageShow();

			pageFriend.gameObject.SetActive(false);
		}


		public void ResultHide()
		{
			menuCanvas.SetActive(false);
		}

		public void MoveFrendPage()
		{
			// The friend page opens only when friend data was given and the user is not already a
			// friend. The queued item entries are cleared on leaving the EXP page.
			if (useFriend == true && isFriend == false)
			{
				pageExpItem.gameObject.SetActive(false);
				pageExpItem.ResetItemTexture();

				pageFriend.gameObject.SetActive(true);
				pageFriend.PageShow();
			}
			else
			{
				ResultHide();
				// Closing here still fires the completion event and callback, so the flow
				// continues without a friend request.
				pageFriend.NotFriend();
			}
		}

		public void OnFriendResult(MelnoZa.BattleExchangeFriendResultData friendResult)
		{
			pageFriend.OnRequestFriendEnd(friendResult);
		}

	}
}
