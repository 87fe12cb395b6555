/*
 * Fills one friend card from an AW_DataClasses.Friend: name, shortened introduction, level, a
 * relative last-login label, a card title built from the card master, and the card image. Display
 * stores the friend and its user_id. The button handlers later raise their UnityEvent with that
 * stored id, or with the whole friend for a long tap, so they report whatever data Display last
 * received. Passing buttons as false makes the request button non-interactable and swaps in the
 * greyed sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FriendCardView : MonoBehaviour
{
    private AW_DataClasses.Friend friend;

    public Text name;
    public Text introduction_comment;
    public Text user_level;
    public CardView cardImage;
    public Text last_login_datetime;
    public Text card_name;
    public Button buttonRequest;
    public Sprite buttonRequestNotInteractable;

    private int user_id;

    public int IntroductMax = 16;

    public class OnButtonEvent : UnityEvent<int> { }
    public OnButtonEvent OnCancelFriend = new OnButtonEvent();
    public OnButtonEvent OnCancelRequest = new OnButtonEvent();
    public OnButtonEvent OnAcceptRequest = new OnButtonEvent();
    public OnButtonEvent OnDeclineRequest = new OnButtonEvent();
    public OnButtonEvent OnRequest = new OnButtonEvent();

    public class OnButtonEventF : UnityEvent<AW_DataClasses.Friend> { }
    public OnButtonEventF OnLongTap = new OnButtonEventF();    

    public void Display(AW_DataClasses.Friend data, bool buttons = true)
    {
        friend = data;

        var now = System.DateTime.Now;
        // Elapsed time since the last login is measured against DateTime.Now, which is local time,
        // and is then turned into a label by __getLoginString.
        TimeSpan ts = now - data.last_login;

        name.text = data.name;
        introduction_comment.text = __parseIntroduct(data.introduction);
        user_level.text = data.level.ToString();
        last_login_datetime.text = __getLoginString(ts);
        card_name.text = "【" + AW_MasterManager.MasterManager.Instanse.CardMaster[data.card_masters_id].name01 + "】" + AW_MasterManager.MasterManager.Instanse.CardMaster[data.card_masters_id].name02;
        
        if (!buttons)
        {
            DisableButton();
        }

        // The button handlers use this id; until Display runs it holds 0.
        user_id = data.user_id;

        cardImage.Display(data.card_masters_id);
    }

    private string __getLoginString(TimeSpan ts)
    {
        string result = string.Empty;

        int dayCount = ts.Days;
        int hourCount = ts.Hours;

        // Example: 0 days 5 hours gives 6 in the hours label, 3 days 20 hours gives 3 in the days
        // label, and 45 days is capped to 30. Anything under one hour uses the fixed one-hour
        // label.
        if (dayCount == 0 && hourCount == 0)
        {
            result = "１時間以内";
        }
        else if (dayCount == 0 && hourCount > 0)
        {
            result = string.Format("{0}時間以内", (hourCount + 1));
        }
        else if (dayCount > 30)
        {
            result = string.Format("{0}日以上", 30);
        }
        else
        {
            result = string.Format("{0}日以上", dayCount);
        }

        return result;
    }

    private string __parseIntroduct(string Introduct)
    {
        string result = Introduct;
        // With IntroductMax at 16, a 20-character text keeps its first 15 characters plus the
        // ellipsis, 16 in total. Texts of 16 characters or fewer pass through unchanged.
        if (result.Length > IntroductMax)
        {
            result = result.Substring(0, IntroductMax - 1) + "…";
        }

        return result;
    }

    private void DisableButton()
    {
        buttonRequest.interactable = false;
        buttonRequest.image.sprite = buttonRequestNotInteractable;
    }

    public void CancelFriend()
    {
        if(OnCancelFriend != null)
        {
            OnCancelFriend.Invoke(user_id);
        }
    }
    public void CancelRequest()
    {
        if (OnCancelRequest != null)
        {
            OnCancelRequest.Invoke(user_id);
        }
    }

    public void AcceptRequest()
    {
        if (OnAcceptRequest != null)
        {
            OnAcceptRequest.Invoke(user_id);
        }
    }
    public void DeclineRequest()
    {
        if (OnDeclineRequest != null)
        {
            OnDeclineRequest.Invoke(user_id);
        }
    }

    public void SendRequest()
    {
        if (OnRequest != null)
        {
            OnRequest.Invoke(user_id);
        }
    }

    public void LongTapRequest()
    {
        if (OnLongTap != null)
        {
            OnLongTap.Invoke(friend);
        }
    }
}
