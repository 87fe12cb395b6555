/*
 * RequestScene creates a ProfileModel and runs its ApiRequest with OnLoadComplete as the callback;
 * Load passes that stored model, not its argument, to the controller's Dispatch.
 */
using AssetBundles;
using UnityEngine;

/// <summary>
/// プロフィール画面
/// </summary>
public class ProfileScene : UIScene
{
    public ProfileController controller;

    public ProfileScene() : base()
    {
    }

    public override void Load(IModel data)
    {
        controller.Dispatch((ProfileModel)model);
    }

    public override void RequestScene(IModel data)
    {
        model = new ProfileModel();
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
    }
}
