/*
 * On RequestScene, creates a fresh FriendSelectModel, runs its ApiRequest coroutine on the scene
 * manager and reports load completion. On Load, it attaches the incoming chapter and dispatches
 * the model.
 */
using UnityEngine;

internal class FriendSelectScene : UIScene
{
	public FriendSelectController controller;

    public override void Load(IModel data)
    {
        ((FriendSelectModel)model).selectedChapterModel = (ChapterModel)data;
        controller.Dispatch((FriendSelectModel)model);
    }

    public override void RequestScene(IModel data)
    {
        model = new FriendSelectModel();

        UISceneManager.Instance.StartCoroutine(model.ApiRequest(
        () =>
        {
            OnLoadComplete();
        }));
    }

    public override void OnBack(IModel data)
    {
        controller.Dispatch(controller.model);
    }
}
