/*
 * Runs the armor limit-break screen, where a base armor and a duplicate material armor are picked,
 * and a limit break raises the base's maximum level by one. `Dispatch` takes the shared model,
 * drops a base that is already at the limit, and rewires the card tap listeners. It then stores
 * the price on the model through `SimulatePushLimits` and renders with `Display`. `PushLimits`
 * opens a spend confirmation panel, which starts the model's request coroutine. On success,
 * `CheckBaseCardSetKeep_` may clear the base before the scene is re-entered with the same model,
 * which runs `Dispatch` again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using AW_MasterManager;
using AW_DataClasses;
using AW_GameDefine;
using Audio;

/// <summary>
/// 外装-限界突破の制御用クラス
/// </summary>
public class AddArmorPushLimitsController : Controller<AddArmorPushLimitsModel>, IView<AddArmorPushLimitsModel>
{
    ////////////////////////////////////////////////////////////////////////
    // 
    // 定数・変数宣言（他のメソッドから参照アクセスされる）
    //
    ////////////////////////////////////////////////////////////////////////
    #region 定数・変数宣言

    /// <summary>外装のデフォルト最大レベル</summary>
    public const int AddArmorDefaultMaxLv = 10;

    /// <summary>外装限界突破上限回数</summary>
    public const int PushLimitMax = 100;

    /// <summary>限界突破ベースカード</summary>
    public CardView BaseCard;

    /// <summary>限界突破マテリアルベースカード</summary>
    public CardView MaterialCard;

    /// <summary>外装名テキスト</summary>
    public Text CardName;

    /// <summary>現在レベルテキスト</summary>
    public Text LvlBefore;

    /// <summary>強化後レベルテキスト</summary>
    public Text LvlAfter;

    /// <summary>強化後最大レベルテキスト</summary>
    public Text LvlAfterMax;

    /// <summary>効果情報テキスト</summary>
    public Text MainEffectInfo;

    /// <summary>限界突破可能回数テキスト</summary>
    public Text LastPushLimitCount;

    /// <summary>消費ゴールドテキスト</summary>
    public Text RequiredMoney;

    /// <summary>限界突破ボタン</summary>
    public Button pushLimitsEnabledButton;

    /// <summary>消費確認パネル</summary>
    public SpendConfirmPanel spendConfirmPanel;

    /// <summary>モデル</summary>
    new public AddArmorPushLimitsModel model;
    #endregion

    ////////////////////////////////////////////////////////////////////////
    // 
    // 限界値突破関連
    //
    ////////////////////////////////////////////////////////////////////////

    #region 限界突破関連

    private void OnBaseCardSelection(UserEnhancedArmorModel c)
    {
        // Sets a checkpoint, then opens the selection scene with the current model and the Base
        // operation; the model is passed rather than the card argument.
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorPushLimitsSelectCard, new AddArmorPushLimitsSelectModel(model, AddArmorPushLimitsSelectModel.SelectOperation.Base));
    }

    /// <summary>
    /// Same as the base handler, but with the Material operation.
    /// </summary>
    private void OnMaterialCardSelection(UserEnhancedArmorModel c)
    {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorPushLimitsSelectCard, new AddArmorPushLimitsSelectModel(model, AddArmorPushLimitsSelectModel.SelectOperation.Material));
    }

    public override void Dispatch(AddArmorPushLimitsModel data)
    {
        model = data;

        // 突破し切った外装を排除する
        if (model.baseEnhanced != null && model.baseEnhanced.OverlapCount >= PushLimitMax) {
            // A fully broken armor cannot be pushed further, so the slot is emptied and `Display`
            // shows "???" for it.
            model.baseEnhanced = null;
        }

        // `Dispatch` runs again on back navigation and after every limit break, so old listeners
        // are removed first; otherwise each tap would play the sound and open the selection scene
        // several times.
        BaseCard.OnPortraitSelection.RemoveAllListeners();
        BaseCard.OnPlaceholderSelection.RemoveAllListeners();

        // UnityEvent listeners run in the order they were added, so the sound plays before
        // navigation, and the lambda reads `model` when tapped rather than when wired.
        BaseCard.OnPortraitSelection.AddListener(() => {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        });

        BaseCard.OnPortraitSelection.AddListener(() => {
            OnBaseCardSelection(model.baseEnhanced);
        });

        BaseCard.OnPlaceholderSelection.AddListener(() => {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        });

        BaseCard.OnPlaceholderSelection.AddListener(() => {
            OnBaseCardSelection(model.baseEnhanced);
        });

        // The material card is rewired the same way, opening the selection scene with the Material
        // operation.
        MaterialCard.OnPortraitSelection.RemoveAllListeners();
        MaterialCard.OnPlaceholderSelection.RemoveAllListeners();

        MaterialCard.OnPortraitSelection.AddListener(() => {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        });

        MaterialCard.OnPortraitSelection.AddListener(() => {
            OnMaterialCardSelection(model.materialEnhanced);
        });

        MaterialCard.OnPlaceholderSelection.AddListener(() => {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        });

        MaterialCard.OnPlaceholderSelection.AddListener(() => {
            OnMaterialCardSelection(model.materialEnhanced);
        });

        // `spendValue` must be set before `Display`, which prints it and colors it against the
        // player's money.
        SimulatePushLimits();
        Display(data);
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Display(AddArmorPushLimitsModel data)
    {
        // A missing model or empty slot passes null, which the card shows as its placeholder.
        EnhancedArmorModel baseE = data != null && data.baseEnhanced != null ? data.baseEnhanced.EnhancedArmor : null;
        BaseCard.Display(baseE);
        // The long-tap listener is replaced on each display; the lambda captures `data`, so a long
        // tap on an empty slot passes a null armor.
        BaseCard.OnLongTap.RemoveAllListeners();
        BaseCard.OnLongTap.AddListener(() =>
        {
            CardUtils.GoToEnhancedDetails(data.baseEnhanced);
        });

        EnhancedArmorModel matE = data != null && data.materialEnhanced != null ? data.materialEnhanced.EnhancedArmor : null;
        MaterialCard.Display(matE);
        MaterialCard.OnLongTap.RemoveAllListeners();
        MaterialCard.OnLongTap.AddListener(() =>
        {
            CardUtils.GoToEnhancedDetails(data.materialEnhanced);
        });

        // These values are read from the `model` field, which `Dispatch` has set to the same
        // object as `data`.
        bool isCanPushLimits = CanStartPushLimits();
        // With `OverlapCount` 3 this gives 13, so the text reads "level/13" before the break and
        // "/14" after it.
        int cardMaxLevel = model.baseEnhanced != null ? (model.baseEnhanced.OverlapCount + AddArmorDefaultMaxLv) : 0;
        int nowCardLevel = 0;
        if (model.baseEnhanced != null) { nowCardLevel = model.baseEnhanced.Level; }

        if(model.baseEnhanced == null) {
            CardName.text = "???";
            MainEffectInfo.text = "???";
            LvlBefore.text = "???";
            LvlAfter.text = "???";
            LvlAfterMax.text = string.Empty;
        }
        else {
            CardName.text = model.baseEnhanced.EnhancedArmament.name;
            MainEffectInfo.text = model.baseEnhanced.EnhancedArmament.explanation;
            LvlBefore.text = nowCardLevel + "/" + cardMaxLevel;
            LvlAfter.text = nowCardLevel.ToString();
            // A limit break keeps the current level and raises only the maximum, so the after side
            // repeats the level and adds one to the maximum.
            LvlAfterMax.text = "/" + (cardMaxLevel + 1).ToString();
        }

        // For example, `OverlapCount` 3 shows 97 breaks left; with no base the line is blank.
        LastPushLimitCount.text = model.baseEnhanced != null ? string.Format("あと{0}回限界突破可能", GetRemainOverLapCount()) : string.Empty;
        RequiredMoney.text = model.spendValue.ToString();

        // The same price comparison in `CanStartPushLimits` also disables the button, so red text
        // and a disabled button appear together.
        if (UserStatusManager.Instance.UserStatusModel.Money < model.spendValue){
            RequiredMoney.color = Color.red;
        } else {
            RequiredMoney.color = Color.white;
        }

        pushLimitsEnabledButton.interactable = isCanPushLimits;

        // The confirmation panel is hidden every time the screen is redrawn.
        spendConfirmPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 残り限界突破回数取得
    /// </summary>
    private int GetRemainOverLapCount()
    {
        // With no base this returns the full 100.
        return PushLimitMax - (model.baseEnhanced == null ? 0 : model.baseEnhanced.OverlapCount);
    }

    /// <summary>
    /// 限界突破価格取得
    /// </summary>
    private int GetPushLimitsPrice()
    {
        // The price grows with each break: (`OverlapCount` + 1) × `overlap_spend_money`. For
        // example, 2 prior breaks at 1000 per step costs 3000. With no base the price is 0.
        int price = 0;
        if (model.baseEnhanced != null) {
            int overlap_spend_money = MasterManager.Instanse.Constant.EACombine.overlap_spend_money;
            price = (model.baseEnhanced.OverlapCount + 1) * overlap_spend_money;
        }

        return price;
    }

    /// <summary>
    /// 限界突破開始可能かチェック
    /// </summary>
    private bool CanStartPushLimits()
    {
        // お金足りるかどうか
        if (UserStatusManager.Instance.UserStatusModel.Money < GetPushLimitsPrice()) {
            // With no base the price is 0, so this check passes and the slot checks below decide.
            return false;
        }

        // カードが作成できて、かつ、限界突破していない場合は限界突破できる
        if (model.baseEnhanced != null && model.materialEnhanced != null) {
            // 限界値ならば限界突破はできない
            if (model.baseEnhanced.OverlapCount >= PushLimitMax) {
                // Reachable when a maxed base was chosen after `Dispatch` ran its own check.
                return false;
            }

            // ベースと素材カードのIDが一緒ならば限界突破できる
            if (model.baseEnhanced.EnhancedArmament.id == model.materialEnhanced.EnhancedArmament.id) {
                // Both cards must share an armament id; different ids or an empty slot fall
                // through to false.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 限界突破シミュレート
    /// </summary>
    private void SimulatePushLimits()
    {
        // The price is stored on the model so `Display`, `PushLimits` and the model's money
        // subtraction all use one value.
        model.spendValue = GetPushLimitsPrice();
    }

    /// <summary>
    /// 限界突破
    /// </summary>
    public void PushLimits()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        // Reads the material's rarity, so the material slot must be set when this runs.
        string rarity_str = ((GameDefine.rarityType)model.materialEnhanced.EnhancedArmament.rarity).GetRarityString();

        // 限界突破費用
        string message = string.Format("強化外装を限界突破してもよろしいですか？\n\n※限界突破すると、\n素材とした{0}のカードを消費します。", rarity_str);
        // Before and after balances are shown in the panel; the deduction itself happens in the
        // model after the server accepts the request.
        int beforeMoney = UserStatusManager.Instance.UserStatusModel.Money;
        int afterMoney = beforeMoney - model.spendValue;

        // The first callback confirms and sends the request; the second cancels by just hiding the
        // panel.
        spendConfirmPanel.Display(
            SpendConfirmPanel.Type.Pushlimit,
            message,
            beforeMoney.ToString(),
            afterMoney.ToString(),
            () =>
            {
                // Runs on this MonoBehaviour; the callback fires after the API call ends, whether
                // it succeeded or failed.
                StartCoroutine(model.PushLimitsRequest(() =>
                {
                    spendConfirmPanel.gameObject.SetActive(false);

                    // Checks run in priority order: forced update, then a takeover id mismatch,
                    // then success, then error code 99 for maintenance, then any other error.
                    if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup) {
                        GameUtils.showUpdate();
                    } else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {
                        GameUtils.TakeOverUpdate();
                    } else if (model.err == 0) {
                        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotAddArmorPushLimit();
                        // The base may no longer qualify, so it is cleared before the screen is
                        // rebuilt from the same model.
                        CheckBaseCardSetKeep_();
                        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorPushLimits, model);
                    } else if(model.err == 99) {
                        GameUtils.Maintenance();
                    } else {
                        GameUtils.Error(model.err);
                    }
                }));
            },
            () =>
            {
                spendConfirmPanel.gameObject.SetActive(false);
            },
            string.Empty,
            string.Empty);
    }

    private void CheckBaseCardSetKeep_()
    {
        var enhanced = model.baseEnhanced;
        if (enhanced != null) {
            int overlap_count = enhanced.OverlapCount;
            // Counts owned cards of the same armor, the base included, so 2 means at least one
            // duplicate remains to use as the next material. With 1 left, or the limit reached,
            // the base slot is emptied.
            int equal_cards_count = model.addarmors.Count(x => x.EnhancedArmorId == enhanced.EnhancedArmorId);

            if (overlap_count >= PushLimitMax || equal_cards_count < 2){ model.baseEnhanced = null; }
        }
    }

    private void OnPushLimitsComplete()
    {

    }

    /// <summary>
    /// 限界突破したのち、外装強化へ遷移させる
    /// </summary>
    public void GotoAddArmorFusion()
    {
        // Clears the checkpoint and opens fusion, preselecting the base by its Id only when it can
        // still be strengthened.
        if (model == null) { return; }

        UISceneManager.Instance.ClearCheckpoint();
        var enhanced = model.baseEnhanced;

        if(enhanced != null) {
            string ueId = enhanced.Id.ToString();
            int enhanced_level = enhanced.Level;
            // For example, 2 breaks give a main level cap of 12.
            int default_enhanced_level = enhanced.OverlapCount + AddArmorDefaultMaxLv;
            // The sub-effect cap comes from the rarity table entry for this armament's rarity.
            int default_sub_level = MasterManager.Instanse.Constant.Rarity[enhanced.EnhancedArmament.rarity].sub_effect_limit;
            bool isMaxSubLevel = true;

            for(int i=0 ; i < enhanced.SubEffectParam.Count() ; i++) {
                // Slots with id 0 are empty and ignored; any filled slot below the cap means the
                // sub effects are not maxed.
                if(enhanced.SubEffectIds[i] != 0 && enhanced.SubEffectParam[i] < default_sub_level) {
                    isMaxSubLevel = false;
                    break;
                }
            }

            // If the main level or any sub effect is below its cap, fusion opens with this card's
            // Id as the option; otherwise, or with no base, fusion opens plainly.
            if(enhanced_level < default_enhanced_level || isMaxSubLevel == false) {
                UISceneManager.Instance.Transition(UIScene.Id.AddArmorFusion, null, true, ueId);
                return;
            }
        }

        UISceneManager.Instance.Transition(UIScene.Id.AddArmorFusion);
    }
    #endregion
}
