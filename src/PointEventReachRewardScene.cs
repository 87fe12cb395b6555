/*
 * RequestScene stores the model and starts its ApiRequest coroutine, which calls OnLoadComplete
 * when done. Load then passes that stored model, not its argument, to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AssetBundles;
using AW_ClubDefine;


public class PointEventReachRewardScene : UIScene {
	public PointEventReachRewardController controller;

    private PointEventReachRewardListModel model_;

    public override void Load(IModel data) {
		controller.Dispatch(model_);
    }

    
	public override void RequestScene(IModel data){
		model = model_ = (PointEventReachRewardListModel)data;	// model: the base checks its err
		UISceneManager.Instance.StartCoroutine(model_.ApiRequest(OnLoadComplete));
	}
}
