// The friend requests the player has sent: each one's card, whose button cancels the request after the
// question popup.
public class FriendOutgoingOverviewController : FriendListController
{
    public FriendOutgoingView view;

    public override void Dispatch(FriendOverviewModel data)
    {
        this.model = data;
        view.OnCancelRequest.RemoveAllListeners();
        view.OnCancelRequest.AddListener(user_id => OnCancelButton(user_id, "このフレンド申請を\n取り消しますか？"));
        view.Display(data);
    }
}
