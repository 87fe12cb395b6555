/*
 * After clearing old cards, builds one FriendCardView per entry of FriendOverviewModel.List under
 * friendCardsOrigin. Each card's cancel-friend id and long-tapped friend are relayed through this
 * view's own events, so one listener here covers every card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FriendView : MonoBehaviour
{
    public Transform friendCardsOrigin;
    public FriendCardView friendCardPrefab;
    public class OnButtonEvent : UnityEvent<int> { }
    public OnButtonEvent OnCancelFriend = new OnButtonEvent();

    public class OnButtonEventF : UnityEvent<AW_DataClasses.Friend> { }
    public OnButtonEventF OnLongTap = new OnButtonEventF();    

    public void Display(FriendOverviewModel data)
    {
        Clear();
        for (int i = 0; i < data.List.Count; i++)
        {
            FriendCardView view = Utils.Clone(friendCardPrefab, friendCardsOrigin);

            // Each new card gets fresh listeners; Clear destroys the old cards, and their handlers
            // go with them.
            if (OnCancelFriend != null)
            {
                view.OnCancelFriend.AddListener(id =>
                {
                    OnCancelFriend.Invoke(id);
                });
            }

            if (OnLongTap != null)
            {
                view.OnLongTap.AddListener(f =>
                {
                    OnLongTap.Invoke(f);
                });
            }

            view.Display(data.List[i]);
        }
    }

    private void Clear()
    {
        for (int i = 0; i < friendCardsOrigin.childCount; i++)
        {
            Destroy(friendCardsOrigin.GetChild(i).gameObject);
        }
    }
}
