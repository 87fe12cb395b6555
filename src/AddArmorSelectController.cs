/*
 * Lets the player pick an enhanced armament for one deck slot. Dispatch stores the model, restores
 * the saved sort type and direction from UserLoginManager and fills the grid. The grid's SelectEA
 * event drives SelectEA, which runs the model's SetEA coroutine; its callback OnChange then
 * returns to party formation or routes to update, takeover, maintenance or error handling. OnSort
 * opens the sort popup, and its OK callback re-sorts and redraws through UpdateSort. Sort settings
 * are written back to UserLoginManager each time they are set, so the next visit starts in the
 * same order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using AW_DataClasses;
using AW_GameDefine;
using AW_API_PostCreate;
using QuavoVio;
using static QuavoVio.APIDefine;

public class AddArmorSelectController : Controller<AddArmorSelectModel>{

    // スロット別選択画面
    public AddArmorGridView grid; // 装備品一覧グリッドView

    // 選択EA確認画面
    public AddArmorSelectGridView gridSelect; // 設定した装備品グリッドView
        
    /// 保持しているモデル
    private AddArmorSelectModel model;

    /// 表示内容のソート
    private GameDefine.EA_Sort_Type sort_type;
    /// <summary>
    /// Ascending or descending flag passed to the EA sort; it stays true until Dispatch loads the
    /// saved value.
    /// </summary>
    private bool sort_isUpper = true;

    public AddArmorSelectController(){
	}

    void Start(){
        // イベント設定
        grid.SelectEA.AddListener(SelectEA);
    }

    void OnEnable() {
    }

    void OnDisable() {
        // Releases the model's data references when the screen is hidden; model is null
        // afterwards, so OnBack, SelectEA and OnSort depend on Dispatch running again before they
        // are used.
        model.Clear();
        model = null;
    }

    /// ====================================================
    /// スロット別選択画面に戻る
    /// ====================================================
    public void OnBack() {

        // SE
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();

        UISceneManager.Instance.Back(1, new PartyFormationMainModel(this.model.deck_no), true, false, false);
    }

	/// モデルを受け取ってビューにセットする
	public override void Dispatch(AddArmorSelectModel data) {

		model = data;

        // The saved settings are applied before the first Display so the initial list already uses
        // them; both setters also write the same values back.
        SetSortType(UserLoginManager.Instance.DeckEaSortType);
        SetSortUpper(UserLoginManager.Instance.DeckEaSortUpper);

        Display(data);
	}

	/// <summary>
	/// Clears the grid, sorts the user's EAs with the current sort settings, and passes the deck's
	/// slot-to-EA map and the target slot so the grid can show what is equipped where.
	/// </summary>
	public void Display(AddArmorSelectModel data){

        // 内容表示一旦クリア
        this.grid.Clear();
        ///< EA一覧
        List<UserEnhancedArmament.EquipList> EAdata = data.user_ea.Sort(this.sort_type, this.sort_isUpper);
        ///< カード上の装備品リスト
        Dictionary<int, int> EAlist = data.user_deck.getEnhancedArmament(data.deck_no);

		// 装備品一覧へData設定
        grid.EquipDisplay(EAdata, EAlist, data.slot_no);
	}

	/// 装備品選択（装備品一覧のOKボタン押下時）
	public void SelectEA(int user_ea_id){

		Debug.Log("Select EA:" + user_ea_id);

        // 通信中くるくる表示
        UISceneManager.Instance.StartConnect();

        // デッキ登録処理用コルーチン発行。完了したらコールバックで処理する。
        StartCoroutine(model.SetEA(user_ea_id, OnChange));
	}

    /// <summary>
    /// Completion callback of SetEA, with checks in a fixed order: a pending master-data update
    /// wins, then a takeover ID that differs from the API manager's, then the model's error code,
    /// where 0 returns to party formation, 99 means maintenance and any other value shows the
    /// error.
    /// </summary>
    public void OnChange(){

        // 通信中くるくる非表示
        UISceneManager.Instance.EndConnect();

        // マスターｓデータ更新がかかっている場合は更新後にTopにとぶようにする
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {

            GameUtils.showUpdate();
      
        // データ引き継ぎチェック
        } else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {

            GameUtils.TakeOverUpdate();
        } else if (model.getErr() == 0) {

            // スロット別選択画面に戻る
            UISceneManager.Instance.Back(1, new PartyFormationMainModel(this.model.deck_no), true, false, false);
      
        // メンテナンスによるエラー
        } else if (model.getErr() == 99) {

            GameUtils.Maintenance();
      
        // エラー発生
        } else {

            GameUtils.Error( model.getErr() );
        }
    }
    
    // ソートボタン押したとき
    public void OnSort() {
        
        // SE
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();

        // Passes the current sort type as an int and the direction as 1 or 0; only an OK handler
        // is registered, and it feeds the payload's group1 and group2 to UpdateSort.
        UISceneManager.Instance.LocalTransition(
            UIScene.Id.AddArmorSort,
            new PopupModel(
                (int)sort_type,
                this.sort_isUpper ? 1 : 0,
                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupModel.Payload>>()
                {
                    {
                        PopupModel.ComponentLabel.OkBt,
                        (payload) =>
                        {
                            UpdateSort(payload.group1, payload.group2);
                        }
                    },
                }
            ),
            true,
            string.Empty
        );
    }

    /// <summary>
    /// Applies the popup's choice and redraws from the model already held, without a new request.
    /// </summary>
    private void UpdateSort(int type, int upper)
	{
        SetSortType(type);
        SetSortUpper(upper);
        Display(model);
	}

    /// <summary>
    /// Maps the stored code to the sort enum: 1 obtain, 2 rarity, 3 overlap count, 4 level, and any
    /// other value NONE. The raw int is saved rather than the enum, so an unknown code is stored
    /// unchanged.
    /// </summary>
    private void SetSortType(int type)
    {
        switch (type)
        {
            case 1 :
                this.sort_type = GameDefine.EA_Sort_Type.OBTAIN;
                break;

            case 2 :
                this.sort_type = GameDefine.EA_Sort_Type.RARIY;
                break;

            case 4 :
                this.sort_type = GameDefine.EA_Sort_Type.LEVEL;
                break;

            case 3 :
                this.sort_type = GameDefine.EA_Sort_Type.OVERLAP_COUNT;
                break;

            default :
                this.sort_type = GameDefine.EA_Sort_Type.NONE;
                break;
        }

        // 値保存
        UserLoginManager.Instance.DeckEaSortType = type;
    }

    /// <summary>
    /// Any non-zero value means upper; for example 2 sets true and is saved as 2.
    /// </summary>
    private void SetSortUpper(int upper)
    {
        if (upper == 0)
        {
            this.sort_isUpper = false;
        }
        else
        {
            this.sort_isUpper = true;
        }

        // 値保存
        UserLoginManager.Instance.DeckEaSortUpper = upper;
    }
}
