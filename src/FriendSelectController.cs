/*
 * Keeps the first model it receives, rewires the view's long tap so it opens the tapped helper's
 * character details, and displays the given data.
 */
using UnityEngine;

public class FriendSelectController : Controller<FriendSelectModel>
{
    public FriendSelectView view;
    public FriendSelectModel model;

    public override void Dispatch(FriendSelectModel data)
    {
        if (model == null)
        {
            model = data;
        }

        // Clearing first stops repeated Dispatch calls, such as the one from OnBack, from stacking
        // handlers.
        view.OnLongTap.RemoveAllListeners();
        view.OnLongTap.AddListener(OnCardDetails);

        view.Display(data);
    }

    void OnCardDetails(FriendSelectCardModel friend)
    {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(
            UIScene.Id.CharacterDetails,
            new CharacterDetailsModel(friend.user_masters_id, true),
            true);
    }
}
