/// <summary>
/// パーティ編成メイン画面.
/// </summary>
public class PartyFormationMainScene : UIScene
{

    /// <summary>
    /// コントローラ
    /// </summary>
    public PartyFormationMainController controller;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Load(IModel data)
    {
        controller.Dispatch((PartyFormationMainModel)model);
    }

    /// <summary>
    /// 通信開始
    /// </summary>
    public void RequestScene()
    {
        LoadCompleteFlag = false;

        model = new PartyFormationMainModel();

        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }

    /// <summary>
    /// 通信開始 ※画面IDが飛んでこない画面の場合
    /// </summary>
    public override void RequestScene(IModel data)
    {
        LoadCompleteFlag = false;

        model = (PartyFormationMainModel)data;
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }
}
