// The friend list screen (UIScene.Id.FriendOverview): loads the list, then hands the model to its controller.
using UnityEngine;

/// <summary>
/// フレンド一覧画面
/// </summary>
public class FriendOverviewScene : UIScene
{
    public FriendListController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((FriendOverviewModel)model);
    }

    public override void RequestScene(IModel data)
    {
        model = NewModel();
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
    }

    protected virtual FriendOverviewModel NewModel()
    {
        return new FriendOverviewModel();
    }
}
