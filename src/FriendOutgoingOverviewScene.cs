// The screen of the friend requests the player has sent (UIScene.Id.FriendOutgoingOverview).

/// <summary>
/// フレンド申請中一覧画面
/// </summary>
public class FriendOutgoingOverviewScene : FriendOverviewScene
{
    protected override FriendOverviewModel NewModel()
    {
        return new FriendOutgoingModel();
    }
}
