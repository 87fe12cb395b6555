/*
 * Rebuilds the helper cards. Display destroys the existing children, then clones one
 * FriendSelectCardView per helper. Each card's long tap is forwarded to this view's OnLongTap, and
 * the card is shown with the chapter and activated.
 */
using UnityEngine;

public class FriendSelectView : MonoBehaviour, IView<FriendSelectModel>
{
    public Transform friendCardsOrigin;
    public FriendSelectCardView friendCardPrefab;

    public class OnButtonEventF : UnityEngine.Events.UnityEvent<FriendSelectCardModel> { }
    public OnButtonEventF OnLongTap = new OnButtonEventF();

    public void Display(FriendSelectModel data)
    {
        Clear();
        Instantiate(data);
    }

    public void Clear()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // runs and every child is reached.
        for (int i = 0; i < friendCardsOrigin.childCount; i++)
        {
            Destroy(friendCardsOrigin.GetChild(i).gameObject);
        }
    }

    void Instantiate(FriendSelectModel m)
    {
        foreach (FriendSelectCardModel helper in m.helpers)
        {
            FriendSelectCardView cardModel = Utils.Clone(friendCardPrefab, friendCardsOrigin);

            if (OnLongTap != null)
            {
                cardModel.OnLongTap.AddListener(data =>
                {
                    OnLongTap.Invoke(data);
                });
            }

            cardModel.Display(helper, m.selectedChapterModel);
            cardModel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns false for any input.
    /// </summary>
    bool IsAlreadyReceived(FriendIncomingModel myFriends, int target)
    {
        bool result = false;

        return result;
    }
}
