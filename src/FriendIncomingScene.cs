// The screen of friend requests sent to the player (UIScene.Id.FriendIncomingOverview): loads them,
// then hands the model to its controller.
using UnityEngine;

/// <summary>
/// フレンド承認画面
/// </summary>
public class FriendIncomingScene : UIScene
{
    public FriendIncomingController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((FriendIncomingModel)model);
    }

    public override void RequestScene(IModel data)
    {
        model = new FriendIncomingModel();
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
    }
}
