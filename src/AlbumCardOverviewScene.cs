/*
 * Scene for the album overview. RequestScene creates a fresh list model and starts its API request
 * on the scene manager, with OnLoadComplete as the callback. Load clears the reopen indices and
 * dispatches that model. OnBack dispatches the existing model again without refetching.
 */
using UnityEngine;

public class AlbumCardOverviewScene : UIScene
{
    public AlbumCardOverviewController controller;

    private void OnDisable()
    {
    }


    /**初期化処理
     * @param data :Scene間でやりとりするデータコンテナ
     */
    public override void Load(IModel data)
    {
        controller.ClearDetalesIndex();
        // Casts the model built in RequestScene, not the data argument.
        controller.Dispatch((AlbumCardOverviewListModel)model);
    }

    /**Sceneを読み込む直前処理(入力禁止用)
     * @param data :Scene間でやりとりするデータコンテナ
     */
    public override void RequestScene(IModel data)
    {

        //モデル(Model)を最新化
        model = new AlbumCardOverviewListModel();

        //Modelの更新コルーチン開始
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));

    }

    /**シーン戻ってきたときの処理
     * @param data :Scene間でやりとりするデータコンテナ
     */
    public override void OnBack(IModel data)
    {
        //Modelの更新無くControllerの再設定
        controller.Dispatch((AlbumCardOverviewListModel)model);
    }
}
