using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using AW_GameDefine;
using AssetBundles;

//ポイントイベント到達報酬プレファブ(結果一覧で表示する）
public class PointEventReachRewardView : MonoBehaviour, IView<PointEventReachRewardModel> {

	//ビューの更新
	public void Display(PointEventReachRewardModel data)
	{
		
	}
}
