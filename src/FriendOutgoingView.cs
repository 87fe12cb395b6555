// The list of friend requests the player has sent: one friend card per request, whose cancel goes out through
// this view's event.
using UnityEngine;
using UnityEngine.Events;

public class FriendOutgoingView : MonoBehaviour, IView<FriendOverviewModel>
{
    public Transform friendCardsOrigin;
    public FriendCardView friendCardPrefab;

    public class OnButtonEvent : UnityEvent<int> { }
    public OnButtonEvent OnCancelRequest = new OnButtonEvent();

    public void Display(FriendOverviewModel data)
    {
        friendCardsOrigin.CleanChildren();
        foreach (AW_DataClasses.Friend friend in data.List)
        {
            FriendCardView view = Utils.Clone(friendCardPrefab, friendCardsOrigin);
            view.OnCancelRequest.AddListener(id => OnCancelRequest.Invoke(id));
            view.Display(friend);
        }
    }
}
