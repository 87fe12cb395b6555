// The present box screen (UIScene.Id.PresentBox): loads the presents and what the player holds, then
// hands the model to its controller.
using UnityEngine;

/// <summary>
/// プレゼントボックス画面
/// </summary>
public class PresentListScene : UIScene
{
    public PresentListController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((PresentListModel)model);
    }

    public override void RequestScene(IModel data)
    {
        model = new PresentListModel();
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
    }
}
