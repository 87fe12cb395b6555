// The friend list: each friend's card, whose button releases the friend after the question popup.
public class FriendOverviewController : FriendListController
{
    public FriendView view;

    public override void Dispatch(FriendOverviewModel data)
    {
        this.model = data;
        view.OnCancelFriend.RemoveAllListeners();
        view.OnCancelFriend.AddListener(user_id => OnCancelButton(user_id, "このフレンドを\n解除しますか？"));
        view.Display(data);
    }
}
