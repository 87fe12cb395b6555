/*
 * Collects data for the result screen through setters and shows it in ResultShow. Stage, quest,
 * friend, LC and event point values are stored here until ResultShow passes them on. Experience,
 * character and item data go to the experience page at once. After showing, pageMoveItem swaps to
 * the friend page, and EventCallback forwards to the single registered completion callback.
 */
using UnityEngine;

namespace melnoZa
{
	public class GameResultControl : MonoBehaviour
	{
		[SerializeField]
		public GameObject frame = null;
		[SerializeField]
		public GameObject context = null;
		[SerializeField]
		public ResultExpControl pageExpItem = null;
		[SerializeField]
		public ResultFriendControl pageFriend = null;

		public enum EventCondition
		{
			Idle,
			PageEnd,
			PageIn,
		}

		static readonly float pageSize = 720f;
		public delegate void EventCompCallback();
		EventCompCallback eventCompCallback = null;

		void Start()
		{
		}

		void Update()
		{
		}

		public void SetEventCompCallback(EventCompCallback callback)
		{
			this.eventCompCallback = callback;
		}

		public void SetExp(int currentLevel,int exp,int endexp,bool bonus = false,int bonusExp = 0)
		{
			pageExpItem.SetExp(currentLevel,exp,endexp,bonus,bonusExp);
		}

		string stageName = string.Empty;
		string questName = string.Empty;
		string friendName = string.Empty;
		string cardName = string.Empty;
		string skillName = string.Empty;
		Sprite icon = null;
		bool isFriend = false;
		bool userFriendMax = false;

		/// <summary>
		/// The values reach the friend page only in ResultShow, where cardName and skillName are
		/// joined on two lines.
		/// </summary>
		public void SetFriendData(Sprite icon,string friendName,string cardName,string skillName,bool isFriend,bool userFriendMax)
		{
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

		int getLC = 0;

		public void SetLC(int point)
		{
			this.getLC = point;
		}

		bool eventMode = false;
		int getEventPoint = 0;

		/// <summary>
		/// point defaults to 0; with active false, ResultShow passes a switched-off event point
		/// display.
		/// </summary>
		public void SetEventPoint(bool active, int point = 0)
		{
			eventMode = active;
			getEventPoint	= point;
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

		public void AddItemTexture(Sprite icon,int count)
		{
			pageExpItem.AddItemTexture(icon,count);
		}

		public void ResultShow()
		{
			string infotext = stageName + "\n" + questName;
			pageExpItem.SetStageInfomation(infotext);

			//	LC獲得表示
			pageExpItem.SetLC(getLC);

			//	イベントポイント獲得表示(イベント中にしか表示しない)
			pageExpItem.SetActiveEventPoint(eventMode, getEventPoint);

			// Item page 0 is requested on every show.
			pageExpItem.ItemPageChange(0);

			string text = cardName + "\n" + skillName;
			pageFriend.SetFriendData(icon, friendName, text, isFriend, userFriendMax);

			// The frame and content are enabled only after all data is passed, and the experience
			// page is the one made visible.
			frame.SetActive(true);
			context.SetActive(true);

			pageExpItem.gameObject.SetActive(true);
		}

		/// <summary>
		/// フレンドページへ移動
		/// </summary>
		public void pageMoveItem()
		{
			// Only the two pages are swapped; frame and context stay active.
			pageExpItem.gameObject.SetActive(false);
			pageFriend.gameObject.SetActive(true);
		}

		public void pageMove()
		{
		}

		public void EventCallback()
		{
			// Does nothing when no callback is set.
			if(eventCompCallback != null)
			{
				eventCompCallback();
			}
		}
	}
}
