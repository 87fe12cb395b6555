using UnityEngine;
using QuavoVio;

/// <summary>
/// 交換シーン
/// </summary>
public class MarketScene : UIScene
{
	public MarketController controller;

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Load (IModel data)
	{
		this.controller.Dispatch ((MarketModel)this.model);
	}

	/// <summary>
	/// API呼出し
	/// </summary>
	/// <param name="data">Data.</param>
	public override void RequestScene (IModel data)
	{
		this.model = new MarketModel ();
		UISceneManager.Instance.StartCoroutine (((MarketModel)this.model).ApiRequest (this.OnLoadComplete));
	}

	/// <summary>
	/// 読み込み完了時処理
	/// </summary>
	public override void OnLoadComplete ()
	{
		base.OnLoadComplete ();
		UserStatusManager.Instance.RefreshDisplay ();
	}
}
