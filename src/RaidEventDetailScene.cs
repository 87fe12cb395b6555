/*
 * Reuses the passed model or the one already held, lets a non-empty option override the raid id,
 * starts the load on UISceneManager, and hands the loaded model to the controller in Load.
 */
using UnityEngine;

public class RaidEventDetailScene : UIScene
{
    public RaidEventDetailController controller;

    #region override methods

    public override void Load(IModel data)
    {
        controller.Dispatch((RaidEventDetailModel)model);
    }

    public override void RequestScene( IModel data )
    {
        if (data != null) {
            model = (RaidEventDetailModel)data;
        } else if (model == null) {
            model = new RaidEventDetailModel();
        }

        // 対象切り替えの判定
        if (option != string.Empty)
        {
            ((RaidEventDetailModel)model).event_raid_masters_id = System.Convert.ToInt32(option);
        }

        UISceneManager.Instance.StartCoroutine(model.ApiRequest( OnLoadComplete ));
    }

    public override void OnLoadComplete()
    {
        base.OnLoadComplete();
    }

    #endregion
}
