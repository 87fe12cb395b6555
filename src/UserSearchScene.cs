using UnityEngine;

/// <summary>
/// ユーザー検索.
/// </summary>
public class UserSearchScene : UIScene
{

	public UserSearchController controller;

	/// <summary>
	/// データ登録.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Load(IModel data){
		controller.Dispatch((UserSearchModel)data);
	}
	

	/// <summary>
	/// リクエストシーン.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void RequestScene(IModel data){
		model = (UserSearchModel)data;

		//ユーザー検索のデータ取得.
		UISceneManager.Instance.StartCoroutine(model.ApiRequest(                                           
		                                                        () => OnLoadComplete()));
	}


	/// <summary>
	/// 読み込み完了処理.
	/// </summary>
	public override void OnLoadComplete()
	{
		base.OnLoadComplete();
	}
	
}
