/*
 * Scene wrapper for the base-card picker that forwards its FusionModel to
 * FusionSelectBaseController. Load dispatches the incoming model, and OnBack dispatches again
 * depending on which screen was left. SortButton opens the sort popup with the current pool and
 * sort state, reusing one CharacterSortModel across visits.
 */
using UnityEngine;

/// <summary>
/// コントローラの橋渡しを行うFusionSelectBaseControllerを基に
/// MyPageから遷移した際のInit後処理を行う
/// </summary>
public class UISceneFusionSelectBase : UIScene
{
    public FusionSelectBaseController controller;
    private FusionModel model_;
    private CharacterSortModel sortModel_;

    public override void Load(IModel data)
    {
        // An argument that is not a FusionModel becomes null through as.
        model_ = data as FusionModel;
        controller.Dispatch(model_);
    }

    /// <summary>
    /// このシーンに戻ってきた際に呼ばれる関数
    /// 前画面の情報に応じて、処理を分別する必要がある。
    /// </summary>
    /// <param name="data"></param>
    public override void OnBack(IModel data)
    {
        CharacterSortModel dataSort = data as CharacterSortModel;
        if (dataSort != null)
        {
            sortModel_ = dataSort;
            // Coming back from the sort popup applies and saves the chosen order.
            controller.Dispatch(model_, sortModel_);
            return;
        }

        FusionModel dataFusion = data as FusionModel;
        if (dataFusion != null)
        {
            // モデルがあるなら、基になるソース画面である以上、なんらかのアレンジが加わっている
            // 保存データはない場合には、Init相当の処理を行う
            if (model_ != null)
            {
                // The stored model_ is reused instead of the returned one, and nothing runs if
                // Load never set it.
                controller.Dispatch(model_);
            }
            return;
        }

        CharacterDetailsModel dataCharacter = data as CharacterDetailsModel;
        if (dataCharacter != null)
        {
            // ロック状態が異なることがあるため、リロードをかける。
            controller.Dispatch(model_);
            return;
        }
    }

    /// <summary>
    /// ソート設定画面への遷移処理
    /// </summary>
    public void SortButton()
    {
        // double tap/ multiple tap
        if (UISceneManager.Instance.currentScenes.Peek() != UIScene.Id.CharacterSortPopup)
        {
            // Reached only when the sort popup is not already on top of the scene stack, so
            // repeated taps open it once.
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
            UISceneManager.Instance.SetCheckpoint();    // 現在地の処理を記録する
            if (sortModel_ == null)
            {
                sortModel_ = new CharacterSortModel(model_.pool);
            }
            else
            {
                sortModel_.Pool = model_.pool;
            }
            // The popup starts from the controller's current sort type and direction.
            sortModel_.sort_type = controller.sortType;
            sortModel_.is_upper = controller.isUpper;
            UISceneManager.Instance.Transition(UIScene.Id.CharacterSortPopup, sortModel_);
        }
    }
}
