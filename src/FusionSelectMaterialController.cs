/*
 * Controls the fusion material-card screen. Dispatch sorts the pool by the saved or newly chosen
 * order and displays it. Taps arrive from the grid through TapListener, whose result goes back to
 * the grid as retVal. CardsSelected is a fixed-length list of slots in which null means empty;
 * SelectCard_ fills or empties slots, numbers each card by slot index plus one and refreshes the
 * counts and exp. ConfirmButton commits the selection to the parent FusionModel, and
 * CancelMaterialCardSelectionAll empties every slot without changing the list's length.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using AW_MasterManager;

public class FusionSelectMaterialController : Controller<FusionSelectMaterialModel>, IView<FusionSelectMaterialModel>
{
    public FusionSelectMaterialView view;
    public FusionSelectMaterialModel model;
    public Button confirmButton;
    public bool isUpper;
    public Utils.CARD_SORT_TYPE sortType;
    public ParamChanger paramChanger;


    private void Start()
    {
        // Removing the listener before adding it keeps at most one registration of TapListener.
        view.grid.OnCardTap.RemoveListener(TapListener);
        view.grid.OnCardTap.AddListener(TapListener);
    }

    private void OnCardDetails(UserCardModel cardModel)
    {
        CardUtils.GoToCharacterDetails(cardModel);
    }

    /// <summary>
    /// ソート条件保存データの取得や、カードモデルデータを使用して、
    /// 表示を行う。
    /// </summary>
    /// <param name="data"></param>
    public override void Dispatch(FusionSelectMaterialModel data)
    {
        isUpper = true;
        if (UserLoginManager.Instance.FusionMaterialSortUpper == 0)
        {
            isUpper = false;
        }
        sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionMaterialSortType;
        // The sort reuses the saved sort type, and its result replaces data.pool.
        data.pool = Utils.GetSortedUserCard(
            data.pool,
            (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionMaterialSortType,
            isUpper);
        model = data;
        Display(model);

        if (paramChanger != null)
        {
            paramChanger.Init(SetParamText);
        }
    }

    /// <summary>
    /// setting画面からの戻りの場合にこちらの関数を使用
    /// 使用目的は保存データ更新のため
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dataSort"></param>
    public void Dispatch(FusionSelectMaterialModel data, CharacterSortModel dataSort)
    {
        data.pool = dataSort.Pool;
        isUpper = dataSort.is_upper;
        sortType = dataSort.sort_type;
        SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
        model = data;
        Display(data);
    }


    public void Display(FusionSelectMaterialModel data)
    {

        data.SetGridData();
        view.Display(data);

        if (paramChanger != null)
        {
            paramChanger.SetParam();
        }
    }

    /// <summary>
    /// 選択したソートの条件に従い、表示数値の変更と
    /// カードの並びを変更する。
    /// </summary>
    /// <param name="data"></param>
    /// <param name="sortType"></param>
    public void SetSortParam(FusionSelectMaterialModel data, Utils.CARD_SORT_TYPE sortType)
    {
        view.SetSortParam(data, sortType);
    }


    public void SetParamText(ParamChanger.ParamType paramType)
    {
        view.SetParamText(model, paramType);
    }

    /// <summary>
    /// ソート条件をローカルストレージに格納するために
    /// UserLoginManagerクラスへ保存する
    /// </summary>
    /// <param name="upper"></param>
    /// <param name="sortType"></param>
    public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
    {
        UserLoginManager.Instance.FusionMaterialSortType = (int)sortType;
        if (upper)
        {
            UserLoginManager.Instance.FusionMaterialSortUpper = 1;
        }
        else
        {
            UserLoginManager.Instance.FusionMaterialSortUpper = 0;
        }        
    }

    /// <summary>
    /// カードタップ時の処理
    /// </summary>
    /// <param name="card"></param>
    public void TapListener(UserCardModel card)
    {
        // The grid's CardSelected reads retVal right after invoking OnCardTap, so it has to be set
        // here within the same call.
        bool retVal = SelectCard_(card);

        view.grid.OnCardTap.retVal = retVal;
    }

    /// <summary>
    /// SelectCard_メソッドはクリック時に呼ばれる。
    /// 今回のケースでは、カード合成用のカード・アイテム双方ともClickするときに呼ばれる
    /// カードの場合には、戻り値：trueの際にはポーズ動作を行わないので、
    /// スライドが動いてしまい
    /// </summary>
    /// <returns><c>true</c>, if card was selecteded, <c>false</c> otherwise.</returns>
    /// <param name="card">Card. 一度でもクリックしたカードの情報</param>
    private bool SelectCard_(UserCardModel card)
    {
        CardMaster baseCard = null;

        if (card != null)
        {
            baseCard = MasterManager.Instanse.CardMaster[card.CardId];
        }

        // 選択済みの場合は選択解除
        // 選択されていない場合は選択
        bool allSelected = false;
        // allSelected becomes true as soon as one slot is null, which means there is room for a
        // new selection.
        for (int i = 0; i < model.CardsSelected.Count; i++)
        {
            if (model.CardsSelected[i] == null)
            {
                allSelected = true;
                break;
            }
        }

        //すべて埋まっていたら選択解除そうでなければ選択
        if (allSelected == false)
        {
            // With every slot filled, a tap can only deselect. If the card is already selected,
            // its slot, taken as its number minus one, is emptied. In either case the counts and
            // exp are refreshed and false is returned.
            if (view.grid.GetGridModel(card).Selected)
            {
                if (baseCard != null)
                {
                    view.updateExp(-(baseCard.combine_exp));
                }
                view.grid.GetGridModel(card).UnsetNum();
                view.grid.GetGridModel(card).ToggleSelectionFrame();

                //解除したカードの番号を変数に格納して選択番号の空になっていた配列の要素に
                //nullを代入する
                var num = view.grid.GetGridModel(card).Number;
                model.CardsSelected[num - 1] = null;
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
            }

            // card count number
            int cardCountNum_ = 0;
            for (int i = 0; i < model.CardsSelected.Count; i++)
            {
                if (model.CardsSelected[i] != null)
                {
                    cardCountNum_++;
                }
            }
            view.updatePossession(model.grid.pool.Length, cardCountNum_);

            //計算結果得られた経験値をキャラクターの持っている経験値・最大Levelの経験値に関連する表示部分に反映
            var totalExp = UISceneFusion.GetExp(model.CardsSelected);
            // The displayed exp ends up as the total that UISceneFusion.GetExp computes over all
            // slots, replacing the delta applied above.
            view.updateExp((int)totalExp);
            return false;
        }
        // check gridmodel
        var tempModel = view.grid.GetGridModel(card);
        // A card that is not on the grid changes nothing.
        if (tempModel == null)
        {
            return false;
        }

        //カードの選択番号を受け取る変数と発行するための変数を定義(0か正の数を番号に使用しているため、
        //  -1で初期化)
        int existIndex = -1;
        // -1 marks not found. For example, slots [A, null, B] with C tapped give existIndex -1 and
        // emptyIndex 1, so C goes into slot 1 and shows number 2.
        int emptyIndex = -1;

        // GridCard.Numのために、配列の数値を格納する
        for (int i = 0; i < model.CardsSelected.Count; i++)
        {
            if (model.CardsSelected[i] != null
                && card.UserCardId == model.CardsSelected[i].UserCardId)
            {
                existIndex = i;
                break;
            }
        }

        // emptyIndex is always found here, because this path is reached only when a null slot
        // exists.
        for (int i = 0; i < model.CardsSelected.Count; i++)
        {
            if (model.CardsSelected[i] == null)
            {
                emptyIndex = i;
                break;
            }
        }

        // 選択番号の変数の状態で選択と選択解除を判断
        if (existIndex == -1)
        {
            // 経験値の取得・反映
            if (baseCard != null)
            {
                view.updateExp(baseCard.combine_exp);
            }

            //抽出したモデルだった場合は選択してクリックしたカードに一つ少ない数の枚数を割り当てて選択状態に
            model.CardsSelected[emptyIndex] = card;
            // Numbers start at 1, one above the slot index, which is what the full-list branch
            // subtracts to find the slot.
            tempModel.SetNum(emptyIndex + 1);
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        }
        else
        {
            // 経験値の取得・反映
            if (baseCard != null)
            {
                view.updateExp(-(baseCard.combine_exp));
                
            }

            //とれなかったら未選択の状態に
            model.CardsSelected[existIndex] = null;
            // Tapping A again in that example gives existIndex 0: slot 0 becomes null and A loses
            // its number, leaving [null, C, B].
            tempModel.UnsetNum();
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        }

        // 選択枚数の算出
        int tempCnt = 0;
        for (int i = 0; i < model.CardsSelected.Count; i++)
        {
            if (model.CardsSelected[i] != null) {
                tempCnt++;
            }
        }
        // The count covers non-null slots only and feeds the selected number, the exp total and
        // the possession display.
        view.updateSelectNum(tempCnt);

        //計算結果得られた経験値をキャラクターの持っている経験値・最大Levelの経験値に関連する表示部分に反映

        // cast float to int.
        var exp = UISceneFusion.GetExp(model.CardsSelected);
        view.updateExp((int)exp);
        view.updatePossession(model.grid.pool.Length, tempCnt);

        return true;
    }


    public void SetCharacterDetailsModel(CharacterDetailsModel data)
    {
        // ベースから検証
        foreach (var ucl in model.Model.userCards)
        {
            if (ucl.Key == data.user_card_id)
            {
                AW_DataClasses.UserCardList.CardList user = ucl.Value;
                if (data.isLock)
                {
                    user.lock_flg = true;
                }
                else
                {
                    user.lock_flg = false;
                }

                // 素材から検証
                foreach(var selected in model.CardsSelected)
                {
                    if (selected == null)
                    {
                        continue;
                    }

                    if (selected.UserCardId == data.user_card_id)
                    {
                        // ロック状態にあるならば、グレーアウト対象に加える
                        if (data.isLock == true)
                        {
                            // A selected card that becomes locked is added to the grid's gray list
                            // by copying into an array one element longer; for example, 3 gray
                            // cards become 4, with this one last.
                            var grayAdded_ = new UserCardModel[model.grid.gray.Length + 1];
                            for (var i = 0; i < model.grid.gray.Length; i++)
                            {
                                grayAdded_[i] = model.grid.gray[i];
                            }
                            grayAdded_[model.grid.gray.Length] = selected;
                            model.grid.gray = grayAdded_;
                        }

                        // The slot is set to null rather than removed, so CardsSelected keeps its
                        // length and numbering; the break follows because the list changed inside
                        // its foreach.
                        model.CardsSelected[model.CardsSelected.IndexOf(selected)] = null;
                        break;
                    }
                }
                // Written back so the lock change holds even if CardList is a struct.
                model.Model.userCards[ucl.Key] = user;
                break;
            }
        }
    }

    private void ConfirmButtonChange_(int count)
    {
        // The count is not used; the button is made interactable in every case.
        confirmButton.interactable = true;
    }

    /// <summary>
    /// Value Exchange to fusion screen.
    /// call from Confirm Button
    /// </summary>
    public void ConfirmButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        // Confirm is applied to this model before its parent FusionModel is handed to the fusion
        // screen.
        model.Confirm();
        UISceneManager.Instance.LocalTransition(UIScene.Id.Fusion, model.Model, true);
    }

    /// <summary>
    /// メインカードの選択の色を素材カードに作用させないように
    /// 画面遷移時に使用する
    /// </summary>
    public void CancelMaterialCardSelectionAll()
    {
        // Returns early when no Dispatch has set model yet.
        if (model == null)
        {
            return;
        }
        //選択枠を切り替える
        foreach (var m in model.CardsSelected)
        {
            if (m == null)
            {
                continue;
            }

            var grid = view.grid.GetGridModel(m);
            if (grid == null)
            {
                continue;
            }

            // Each selected card's frame is toggled and its number cleared; cards that are not on
            // the grid are skipped.
            grid.ToggleSelectionFrame();
            grid.UnsetNum();
        }

        // Every slot becomes null while the count stays the same, e.g. 10 slots with 4 filled
        // become 10 empty slots, which SelectCard_ relies on to find room.
        model.CardsSelected = model.CardsSelected
            .Select(x => { x = null; return x; })
            .ToList();

        view.updatePossession(model.grid.pool.Length, 0);
        view.updateExp(0);
        view.updateSelectNum(0);
    }
}
