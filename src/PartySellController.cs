/*
 * Runs the card-sell screen. Dispatch sorts the model's card pool, builds a fresh grid model with
 * deck and locked cards grayed out, and shows the grid and totals. Card taps go to TapListener,
 * which fills or clears numbered slots in model.selectedCards, and Display recomputes value, count
 * and confirm-button state from those slots. Apply opens an OK/Cancel popup. OK starts OnOk, which
 * posts the selected card IDs to the sell API, waits, stores the new money, then calls
 * CallbackOnOk to show the result or an error and reload the screen. model and gridModel are
 * shared state set by Dispatch, so most other methods need Dispatch to have run first.
 */
using System;
using static AW_GameDefine.GameDefine;
using QuavoVio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UI.CharacterSort;
using AW_MasterManager;

//カード売却画面
public class PartySellController : Controller<PartySellModel>, IView<PartySellModel>
{
    //売却値
    public Text sellValue;

    //選択数
    public Text selectValue;

    //所持カード数
    public Text cardNum;

    //売却確認ボタン
    public Button btnConfirm;

    //ステータスチェンジャ(左上)
    public ParamChanger paramChanger;

    //カードグリッド
    public PartySellCardsGrid grid;

    //モデル
    private PartySellModel model;

    //カードグリッドモデル
    private CardsGridModel gridModel = new CardsGridModel();

    //ソートの昇降順		
    public bool isUpper = false;

    //ソート条件
    public Utils.CARD_SORT_TYPE sortType;

    //交換アイテムメッセージ書式
    public string EXCHANGE_ITEM_MESSAGE = "{0}個 ⇒ {1}個";

    //交換アイテムマスタID
    private static int EXCHANGE_ITEM_MASTERS_ID = 1;

    //API呼び出しID
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    //APIエラー番号定義エナム
    enum loadApi
    {
        /// <summary>
        /// Key under which OnOk stores the id returned by CallStack in loadId, then reads it back
        /// to ask for the error code and response data.
        /// </summary>
        cardSell,	//カード売却
    }

    //カードグリッドモデルアクセサ
    public CardsGridModel GridModel
    {
        // Dispatch assigns a new grid model instead of changing this one, so a reference fetched
        // earlier will not see later rebuilds.
        get { return gridModel; }
    }

    //初回リスナー
    void Start()
    {
        // Removing before adding keeps TapListener from being registered twice on the grid's tap
        // event.
        grid.OnCardTap.RemoveListener(this.TapListener);
        grid.OnCardTap.AddListener(this.TapListener);
    }

    //カード売却画面に値渡す
    public override void Dispatch(PartySellModel data)
    {
        //ソート昇降順をセット
        this.isUpper = true;
        // The saved flag is an int: 0 sets isUpper to false and any other value leaves it true,
        // which matches the 1/0 that SetSortSaveData writes.
        if (UserLoginManager.Instance.PartysellSortUpper == 0)
        {
            this.isUpper = false;
        }
        //ソートタイプをセット
        this.sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.PartysellSortType;

        //プールカードのソートおよびグリッド初期化
        data.grid.pool = Utils.GetSortedUserCard(data.grid.pool, sortType, isUpper);

        // The previous cells are cleared before the rebuilt grid model is displayed.
        grid.Clear();

        // model must be assigned before SetCardsAlreadyUsed, which reads model.userDeck and
        // model.userCards.
        this.model = data;

        // The grid starts with no preselected cards and gets the current slot contents as a
        // separate array built by ToArray.
        this.gridModel = new CardsGridModel(
            cardsPool: data.grid.pool,
            alreadySelected: new UserCardModel[0],
            topCards: data.selectedCards.ToArray()
            );

        // Runs after gridModel is replaced, because it reads that pool and writes the gray list
        // into that same instance.
        SetCardsAlreadyUsed();

        //キャラクターグリッドと画面を表示
        this.grid.Display(this.gridModel);
        // Totals come from model.selectedCards, which this Dispatch keeps as is, so existing
        // selections survive a re-dispatch.
        this.Display(this.model);

        //ステータスチェンジャーのセット
        if (paramChanger != null)
        {
            // paramChanger later calls SetParamText with the parameter type the user picks.
            paramChanger.Init(this.SetParamText);
        }
    }

    //ソート時にカード売却画面に値渡す
    public void Dispatch(PartySellModel data, CharacterSortModel dataSort)
    {
        //ソートされたプールカード
        data.grid.pool = dataSort.Pool;

        //ソートタイプ、昇降順セーブデータ
        this.isUpper = dataSort.is_upper;
        // The pool arrives already sorted by the sort popup, so unlike the other Dispatch this one
        // does not sort again, and it does not re-init paramChanger.
        this.sortType = dataSort.sort_type;
        // Persisting here means the next plain Dispatch reapplies the same order.
        SetSortSaveData(dataSort.is_upper, dataSort.sort_type);

        //グリッド初期化
        grid.Clear();
        // Same rebuild sequence as the other Dispatch: model first, then grid model, then the gray
        // marking.
        this.model = data;
        this.gridModel = new CardsGridModel(
            cardsPool: data.grid.pool,
            alreadySelected: new UserCardModel[0],
            topCards: data.selectedCards.ToArray()
            );
        SetCardsAlreadyUsed();

        //キャラクターグリッドと画面を表示
        this.grid.Display(this.gridModel);
        this.Display(this.model);
    }
    //ソートパラメータをセット
    public void SetParamText(ParamChanger.ParamType paramType)
    {
        // Uses the pool of the last dispatched model.
        SetParamText(this.model.grid.pool, paramType);
    }
    public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType)
    {
        grid.SetParamText(pool, paramType);
    }
    //ソートタイプ、昇降順セーブデータ
    public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
    {
        //ソートタイプセーブデータ
        UserLoginManager.Instance.PartysellSortType = (int)sortType;

        //ソートタイプ昇順セーブデータ
        if (upper)
        {
            // Stored as 1 or 0 so that Dispatch can turn it back into isUpper.
            UserLoginManager.Instance.PartysellSortUpper = 1;
        }
        else
        {
            UserLoginManager.Instance.PartysellSortUpper = 0;
        }
    }

    /// <summary>
    /// Pushes a sort value for sortType to each pool card's cell; cards that have no cell in the
    /// grid are skipped.
    /// </summary>
    public void SetSortParam(PartySellModel data, Utils.CARD_SORT_TYPE sortType)
    {

        for (int i = 0; i < data.grid.pool.Length; i++)
        {
            UserCardModel card = data.grid.pool[i];
            GridCard gridCard = grid.GetGridModel(card);
            if (gridCard != null)
            {
                //ソートボタンもしくはオーダリングボタンを押した時にカードに紐付けたデータをソート
                int sortValue = Utils.GetSortValue(card, sortType);
                //ソートのパラメータ変更時にカードに紐付けたバリューのセット
                gridCard.SetSortParam(sortValue, sortType);
            }
        }
    }

    //キャラクター詳細に値渡し
    public void SetCharacterDetailsModel(CharacterDetailsModel data)
    {
        //ロック状態の変化を保存
        foreach (var userCard in model.userCards)
        {
            // Finds the user card whose key matches the card edited on the details screen.
            if (userCard.Key == data.user_card_id)
            {
                var card = userCard.Value;
                if (data.isLock)
                {
                    // The lock flag is copied from the details model, and the updated card is then
                    // written back into model.userCards.
                    card.lock_flg = true;
                }
                else
                {
                    card.lock_flg = false;
                }

                //ロック状態の変化があればカードグリッドに表示を反映

                model.userCards[userCard.Key] = card;
                // If that card sits in a selection slot, it is unselected whether the lock was set
                // or cleared: number and frame are removed, the cell is grayed, and the slot is
                // nulled.
                for (int j = 0; j < model.selectedCards.Count; j++)
                {
                    if (model.selectedCards[j] != null)
                    {
                        if (model.selectedCards[j].UserCardId == data.user_card_id)
                        {
                            var Grid = grid.GetGridModel(model.selectedCards[j]);
                            if (Grid != null)
                            {
                                Grid.UnsetNum();
                                Grid.ToggleSelectionFrame();
                                Grid.GrayOut();
                                model.selectedCards[j] = null;
                                Display(model);
                            }
                            // Only the first slot holding this card id is handled.
                            break;
                        }
                    }
                }
                // Stops right after the write into model.userCards, so enumeration of the
                // dictionary does not go on past that change.
                break;
            }
        }
    }

    //カードをタップしたらリスナー起動
    private void TapListener(UserCardModel card)
    {

        //モデルからグリッドオブジェクト取得
        GridCard gridCard = grid.GetGridModel(card);
        //次に入る空きスロット数
        int nextEmptySlot = this.model.GetFirstEmptySlotNum();
        //タップしたカードが入っている選択スロット番号
        int slot = model.selectedCards.FindIndex(m => m != null && m.UserCardId == card.UserCardId);

        //スロット、スロット数を確認
        if (nextEmptySlot == -1)
        {
            //スロット見つからなかったらすでに入っているかチェックして削除
            if (slot != -1)
            {
                // All slots are taken and the tapped card is one of them, so tapping removes it.
                this.model.selectedCards[slot] = null;
                if (gridCard != null)
                {
                    //スロット数表示消す
                    gridCard.UnsetNum();
                }
                //カードグリッドのイベントに反映
                grid.OnCardTap.retVal = true;
                this.Display(this.model);
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
            }
            else
            {
                // All slots are taken and the card is not selected, so retVal false rejects the
                // tap and the selection stays unchanged.
                grid.OnCardTap.retVal = false;
                this.Display(this.model);
            }
        }
        else
        {
            //既に入っていれば削除、そうでなければ追加
            if (slot != -1)
            {
                // Removing nulls the slot instead of shifting later entries, so the other cards
                // keep their displayed numbers.
                this.model.selectedCards[slot] = null;
                if (gridCard != null)
                {
                    gridCard.UnsetNum();
                }
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
            }
            else
            {
                // Adds the card to the first empty slot. The label is one-based, so slot 0 shows 1
                // and slot 3 shows 4.
                this.model.selectedCards[nextEmptySlot] = card;
                if (gridCard != null)
                {
                    gridCard.SetNum(nextEmptySlot + 1);
                }
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            }
            //カードグリッドのイベントに反映
            grid.OnCardTap.retVal = true;
            this.Display(this.model);
        }
    }

    //画面表示
    public void Display(PartySellModel data)
    {
        // The sell total is computed from the slot list as it stands, null gaps included.
        int sellValue = CardUtils.GetCardValue(data.selectedCards);
        this.sellValue.text = sellValue.ToString();
        // Confirm is enabled only when the total is nonzero.
        this.btnConfirm.interactable = (sellValue != 0);

        //選択数
        int selected = data.selectedCards.Where(m => m != null).Count();
        // Counts only filled slots and shows them against a fixed 10, for example 3/10.
        this.selectValue.text = selected + "/" + 10;

        //カード数
        this.cardNum.text = data.grid.pool.Length + " -> " + (data.grid.pool.Length - selected);

        //ステータスチェンジャーのセット
        if (paramChanger != null)
        {
            // Refreshes the parameter shown by the status changer after each change.
            paramChanger.SetParam();
        }
    }

    //確認ボタン
    //売却確認ポップアップ表示
    public void Apply()
    {
        // Plays the OK sound before the popup opens.
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

        // 選択しているカード群の内、一番売却するRarityで高いものを取得
        var highestRarityCard = this.model.selectedCards.Where(c => c != null)
            .OrderByDescending(c => c.CardModel.RarityTypeId).FirstOrDefault();
        string confirmMsg = GetConfirmMessage_(highestRarityCard);
        string confirmExpMsg = string.Empty;

        // OK closes the popup and starts OnOk on the scene manager with CallbackOnOk as its
        // completion; Cancel only closes the popup.
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessage,
            new PopupModel(PopupModel.TitleLabel.Message, confirmMsg, confirmExpMsg,
                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
                {
                    {
                        PopupModel.ComponentLabel.OkBt,
                        (PopupController c, PopupModel.Payload payload) =>
                        {
                            //OK
                            UISceneManager.Instance.Back(true);
                            UISceneManager.Instance.StartCoroutine(this.OnOk(this.CallbackOnOk));
                        }
                    },
                    {
                        PopupModel.ComponentLabel.CancelBt,
                        (PopupController c, PopupModel.Payload payload) => { UISceneManager.Instance.Back(true); }
                    }
                }));
    }

    // 確認メッセージ取得
    private string GetConfirmMessage_(UserCardModel maxRarityModel)
    {
        string confirmMsg = "売却してもよろしいですか？";

        // With nothing selected, the plain question is returned without any warnings.
        if (maxRarityModel == null)
        {
            return confirmMsg;
        }
        
        //リンクコインが999999999を超えていたら注意事項を表示する
        int tempCardsValue = CardUtils.GetCardValue(this.model.selectedCards);
        int tmpNowHaveMoney = UserStatusManager.Instance.UserStatusModel.Money;
        // Warns when the sale would push money past 999999999. For example, 999999000 held plus
        // 1000 from the sale gives 1000000000, so the notice is put in front of the question.
        if (tempCardsValue + tmpNowHaveMoney > 999999999)
        {
            confirmMsg = "所持上限を超えたリンクコインは\n受け取ることができません。\n" + confirmMsg;
        }
        
        // A highest rarity id of 3 or more appends a note naming that rarity.
        if (maxRarityModel.CardModel.RarityTypeId >= 3)
        {
            // "R" is used when the id is not a defined rarity.
            string rarityStr = "R";
            if (AW_GameDefine.RarityTypeExt.IsDefined(maxRarityModel.CardModel.RarityTypeId))
            {
                rarityStr = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)maxRarityModel.CardModel.RarityTypeId);
            }
            confirmMsg += string.Format("\n※{0}以上のカードが含まれています。", rarityStr);
        }
        return confirmMsg;
    }

    // 白以上が選択されているかどうか
    private void ShowRarityConfirm_(UserCardModel maxRarityModel, bool showConfirmPopup)
    {
        //確認用のポップアップを表示する場合
        if (showConfirmPopup)
        {
            // R
            string rarityStr = "R";
            // With showConfirmPopup true, shows the same OK/Cancel popup as Apply but only with
            // the rarity note; otherwise it starts the sale at once.
            if (AW_GameDefine.RarityTypeExt.IsDefined(maxRarityModel.CardModel.RarityTypeId))
            {
                rarityStr = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)maxRarityModel.CardModel.RarityTypeId);
            }
            string confirmMsg = string.Format("売却してもよろしいですか？\n※{0}以上のカードが含まれています。", rarityStr);
            string confirmExpMsg = string.Empty;

            UISceneManager.Instance.Transition(UIScene.Id.PopupMessage,
                new PopupModel(PopupModel.TitleLabel.Message, confirmMsg, confirmExpMsg,
                    new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
                    {
                        {
                            PopupModel.ComponentLabel.OkBt,
                            (PopupController c, PopupModel.Payload payload) =>
                            {
                                //OK
                                UISceneManager.Instance.Back(true);
                                UISceneManager.Instance.StartCoroutine(this.OnOk(this.CallbackOnOk));
                            }
                        },
                        {
                            PopupModel.ComponentLabel.CancelBt,
                            (PopupController c, PopupModel.Payload payload) => { UISceneManager.Instance.Back(true); }
                        }
                    }));
        }
        else
        {
            // Starts selling without asking for confirmation.
            UISceneManager.Instance.StartCoroutine(this.OnOk(this.CallbackOnOk));
        }
    }

    //売却ボタンを押したら選択済カードを売却に変換
    public IEnumerator OnOk(System.Action callback)
    {
        // load_flg stays false while the request is in flight and is set back to true before the
        // callback runs.
        model.load_flg = false;

        // Clearing first lets the Add below succeed, since Dictionary.Add throws on a key that is
        // already present.
        loadId.Clear();

        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uu_id = UserLoginManager.Instance.UUid;
        /** 共通処理 **/
        APIManager.Instance.init(false);

        // The array is sized to the filled slots, and the loop packs them in slot order. For
        // example, slots [A, null, B] become [A id, B id].
        var selectedCardIds = new int[this.model.selectedCards.Where(c => c != null).Count()];
        int count = 0;

        // APIにパスするカードIDをセット
        foreach (var selectedCard in this.model.selectedCards)
        {
            if (selectedCard != null)
            {
                selectedCardIds[count] = selectedCard.UserCardId;
                count++;
            }
        }

        var postData = AW_API_PostCreate.PostCreate.PostCardSell(user_id, uu_id, selectedCardIds);

        // APIにSTACKしてAPI呼び出し
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.CARD_SELL, postData);
        loadId.Add((int)loadApi.cardSell, id);
        APIManager.Instance.CallRun(null, true, true);

        //リターンが来るまで待つ
        while (!APIManager.Instance.isFinish())
        {
            // Yields one frame at a time until the API manager reports that it has finished.
            yield return null;
        }

        // エラーコードの初期化
        model.err = 0;

        // 取得したエラーを取得
        int err = APIManager.Instance.isErr(loadId[(int)loadApi.cardSell]);
        // check
        if (err == 0)
        {
            // 正常終了時（エラーなし）

            //API取得データ取得
            var data = APIManager.Instance.getData(loadId[(int)loadApi.cardSell]);

            //売却したカードの価値をユーザのリンクコインに反映
            int beforeMoney = Convert.ToInt32(data["before_money"]);
            // The server's after_money value replaces the locally held money.
            int afterMoney = Convert.ToInt32(data["after_money"]);

            UserStatusManager.Instance.UserStatusModel.Money = afterMoney;

        }
        else
        {
            // エラー時
            model.err = err;
        }

        // 通信終了
        model.load_flg = true;
        // The callback runs after both the error and load_flg are set, so it can read the outcome
        // from the model.
        if (callback != null)
        {
            callback();
        }

    }
    //コールバックでyieldしてカード売却実行
    private void CallbackOnOk()
    {
        // リソースアップデート判定
        if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
        {
            // アップデートポップアップ表示
            GameUtils.showUpdate();
        }
        // データ乗っ取りアップデート判定
        else if (UserLoginManager.Instance.TakeoverID != string.Empty &&
                 UserLoginManager.Instance.TakeoverID !=
                 QuavoVio.APIManager.Instance.takeover_id_str)
        {
            // データ乗っ取り
            GameUtils.TakeOverUpdate();
        }
        else
        {
            // エラーなし
            if (model.getErr() == 0)
            {
                // Adds up the per-rarity card_sell_grant_item_value from the master constants for
                // every sold card. For example, two cards whose rarities grant 1 and 2 give 3.
                int apPlus = 0;
                foreach (var userCard in this.model.selectedCards)
                {
                    if (userCard != null)
                    {
                        int rarityId = userCard.CardModel.RarityTypeId;
                        // The Rarity table is indexed by the card's rarity id.
                        RarityConstant rarityConstant = MasterManager.Instanse.Constant.Rarity[rarityId];
                        apPlus += rarityConstant.card_sell_grant_item_value;
                    }
                }

                // True when the sale granted no items, which selects the plain success message.
                bool showMessageActionPoint = apPlus == 0;

                // ポップアップ
                string message = string.Empty;

                if (showMessageActionPoint)
                {
                    message = "カードを売却しました。";
                }
                else
                {
                    string addExpPopUpMessage = "メタキューブ";
                    int addExp = apPlus;
                    // Names the granted item and its total count, as summed above.
                    message = string.Format("カードを売却しました。\n" + "{0}を{1}個入手しました。\n", addExpPopUpMessage, addExp);
                }
                UISceneManager.Instance.Transition(UIScene.Id.PopupMessage,
                    new PopupModel(PopupModel.TitleLabel.Info, message,

                        string.Empty,
                        new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
                        {
                            {
                                PopupModel.ComponentLabel.OkBt,
                                (PopupController c1, PopupModel.Payload payload1) =>
                                {
                                    //OK -> カード売却画面へ移動
                                    var cardsGridModel = new CardsGridModel();
                                    // OK reloads the sell screen with a fresh grid model, which
                                    // discards the old selections.
                                    UISceneManager.Instance.Transition(UIScene.Id.PartySell, cardsGridModel, true);
                                }
                            }
                        }));
            }
            else if (model.getErr() == 99)
            {
                // メンテ中
                GameUtils.Maintenance();
            }
            else
            {
                // エラー
                GameUtils.Error(model.getErr());
            }
        }
    }
    //カード売却画面に反映
    private void SetCardsAlreadyUsed()
    {
        // Collects pool cards that are used in a deck or locked. A card that is both gets added
        // twice.
        var newGray = new List<UserCardModel>();

        //デッキに使用されているカードを取得
        var userDeckCards = model.userDeck.getDeckUseCardsAll();
        foreach (UserCardModel obj in gridModel.pool)
        {
            if (userDeckCards.Contains(obj.UserCardId))
            {
                newGray.Add(obj);
            }
        }

        //ロックをかけられたカードが使用できないように変更
        foreach (UserCardModel obj in gridModel.pool)
        {
            // Only cards present in model.userCards are checked for a lock.
            if (model.userCards.ContainsKey(obj.UserCardId))
            {
                if (model.userCards[obj.UserCardId].lock_flg)   //ロックがかかっていたら
                {
                    newGray.Add(obj);                       //グレーにして使用できなくする
                }
            }

        }

        // 灰色カードにデッキカードをセット
        this.gridModel.gray = newGray.ToArray();
    }

    //カード選択解除
    public void CancelCardSelectionAll()
    {
        // Called before any Dispatch, there is nothing to clear.
        if (model == null)
        {
            return;
        }

        foreach (var card in model.selectedCards)
        {

            if (card == null)
            {
                continue;
            }

            var gridCard = grid.GetGridModel(card);
            if (gridCard == null)
            {
                continue;
            }

            // Toggles the frame off and removes the slot number for each selected card that has a
            // cell in the grid.
            gridCard.ToggleSelectionFrame();
            gridCard.UnsetNum();
        }

        //カードグリッド内選択情報を初期化
        model.selectedCards = model.selectedCards.Select(x =>
        {
            // Each slot becomes null but the list keeps its length, so slot indices stay valid for
            // GetFirstEmptySlotNum.
            x = null;
            return (UserCardModel)null;
        }).ToList();
        Display(model);
    }

    //おすすめカード選択
    public void SelectRecommendCards()
    {

        // Recommendation needs a dispatched model.
        if (model == null)
        {
            return;
        }

        //カード選択解除
        CancelCardSelectionAll();
        //カード売却画面に反映
        SetCardsAlreadyUsed();

        // Runs at most 10 passes. Each pass takes the first card, in current pool order, that is
        // not selected, not grayed, and has rarity id 1 and level 1.
        for (int i = 0; i < 10; ++i)
        {
            //探すカードを限定
            UserCardModel recommendCard = model.grid.pool.FirstOrDefault(c =>
            !model.selectedCards.Contains(c) &&
            !this.gridModel.gray.Contains(c) &&
            c.CardModel.RarityTypeId == 1 &&
            c.Level == 1);

            // 無かったら終了
            if (recommendCard == null)
            {
                // Stops when no matching card remains.
                break;
            }

            int emptySlot = model.GetFirstEmptySlotNum();
            if (emptySlot == -1)
            {
                // Stops when every slot is full.
                break;
            }

            // 次に入る空きスロットにおすすめカードを格納
            model.selectedCards[emptySlot] = recommendCard;

            // モデルからグリッドオブジェクトを取得
            var gridCard = grid.GetGridModel(recommendCard);
            // Stops if the chosen card has no grid cell; that card stays in its slot.
            if (gridCard == null)
            {
                break;
            }
            // スロット数表示とフレーム表示を変更
            gridCard.ToggleSelectionFrame();
            // Shows the one-based slot number on the cell.
            gridCard.SetNum(emptySlot + 1);

            // 所持金の上限に達していたら終了
            if (CheckMoney_() == false)
            {
                // Stops once the held money plus the sale value is no longer below the cap. The
                // current card stays selected.
                break;
            }
        }

        // Totals are refreshed once, after all picks.
        Display(model);
    }
    //所持金が上限未満かをチェック
    private bool CheckMoney_()
    {
        int sellValue = CardUtils.GetCardValue(this.model.selectedCards);
        int nowHaveMoney = UserStatusManager.Instance.UserStatusModel.Money;
        // Uses a strict limit. A sum of exactly 999999999 makes this false, while the warning in
        // GetConfirmMessage_ only appears above that value.
        return sellValue + nowHaveMoney < 999999999;
    }
}
