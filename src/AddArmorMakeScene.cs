/*
 * Crafting scene. RequestScene creates a fresh model and runs its ApiRequest on the scene manager
 * with OnLoadComplete as the callback, and Load hands the loaded model to the controller.
 */
using UnityEngine;

public class AddArmorMakeScene : UIScene
{
    public AddArmorMakeController controller;

    public override void Load(IModel data)
    {
        //モデルは扱わないのでそのまま
        this.controller.Dispatch((AddArmorMakeModel)this.model);
    }

    public override void RequestScene(IModel data)
    {
        this.model = new AddArmorMakeModel();
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(OnLoadComplete));
    }
}
