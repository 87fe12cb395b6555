/*
 * Shows one friend card for the search result under friendCardsOrigin. It forwards the card's
 * request and long-tap events through this view's own events, so listeners attach to the view
 * rather than to each card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using TypeEnum;
using QuavoVio;
using Util;

using AW_DataClasses;

/// <summary>
/// ユーザー検索.
/// </summary>
public class UserSearchView : MonoBehaviour, IView<UserSearchModel> {

	public Transform friendCardsOrigin;
	public FriendCardView friendCardPrefab;
	public FriendCardView friendIncomingPrefab;	//未使用

	/// <summary>
	/// アイコンボタンイベント.
	/// </summary>
	public OnButtonEvent OnRequest = new OnButtonEvent();
	public class OnButtonEvent : UnityEvent<int>{}

	public OnButtonEventF OnLongTap = new OnButtonEventF();
	public class OnButtonEventF : UnityEvent<Friend>{}

	public void Display(UserSearchModel data)
	{

		// Clears the old card first so that repeated Display calls leave exactly one card.
		Clear();
		var card = Utils.Clone(friendCardPrefab, friendCardsOrigin);
		if(OnRequest != null){
			card.OnRequest.AddListener((int c) =>{ OnRequest.Invoke( c );});
		}
		if(OnLongTap != null){
			card.OnLongTap.AddListener((Friend c) =>{ OnLongTap.Invoke( c );});
		}

		card.Display(data.target_user, data.isRequest);
	}

	public void Clear()
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same during the
		// loop and every existing child is removed.
		for(var i = 0; i < friendCardsOrigin.childCount; i++)
		{
			Destroy(friendCardsOrigin.GetChild(i).gameObject);
		}
	}


}
