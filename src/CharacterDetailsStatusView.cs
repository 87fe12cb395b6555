/*
 * Fills a character detail view with either one owned card's values or a card master's base
 * values, across three panels (status, special skill, ability) that are shown one at a time.
 * Display and DisplayMaster first hide every panel and tab button and reset the texts to
 * placeholders. They then fill in the name, stats, skill and ability, request the attribute icon
 * through an asset loader, and finish by opening the status panel. The three click handlers switch
 * panels; each one hides its own tab button and shows the other two.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using AW_DataClasses;
using AW_MasterManager;

public class CharacterDetailsStatusView : MonoBehaviour {
    [Header("------CharacterStatus------")]
    public Text name;
    [Header("------PanelStatus------")]
    public Image textStatusLevel;
    public Text statusLevel;
    public Text statusHp;
    public Text statusAttack;
    public Text statusDefense;
    public Text statusSpeed;
    public Image skillAttribute;
    [Header("------PanelSpecial------")]
    public Image specialStatusLevel;
    public Text specialLevel;
    public Text specialTitle;
    public Text specialDetail;
    [Header("------PanelAbility------")]
    public Text abilityTitle;
    public Text abilityDetail;
    public GameObject Status;
    public GameObject Special;
    public GameObject Ability;
    public Button BtStatus;
    public Button BtSpecial;
    public Button BtAbility;

    /// <summary>
    /// Shows an owned card: user_card_id keys data.UserCards, and that card's card_masters_id then
    /// keys data.MasterCards. Ids below 1 stop early after writing the stat placeholders and
    /// logging, so the panels and tab buttons stay hidden and the name text is left as it was.
    /// </summary>
    public void Display(UserCardDetail data, int user_card_id) {
        //表示非表示
        Status.SetActive(false);
        Special.SetActive(false);
        Ability.SetActive(false);
        BtStatus.gameObject.SetActive(false);
        BtSpecial.gameObject.SetActive(false);
        BtAbility.gameObject.SetActive(false);
        // These placeholders remain when the card has no skill or ability, because the later
        // blocks only overwrite them for ids above 0.
        specialLevel.text = "???";
        specialTitle.text = "???";
        specialDetail.text = "???";
		abilityTitle.text = "なし";
		abilityDetail.text = "アビリティがありません。";
		if (user_card_id <1) {
			statusHp.text = "???";
            statusAttack.text = "???";
            statusDefense.text = "???";
            statusSpeed.text = "???";
            skillAttribute.gameObject.SetActive(false);
			Debug.LogError("Out of index card id !! " + user_card_id);
			return;
		}
        AW_DataClasses.UserCardDetail.userCard userCard = data.UserCards[user_card_id];
        int mcid = userCard.card_masters_id;
        AW_DataClasses.UserCardDetail.masterCard masterCrad = data.MasterCards[mcid];
        //名前
        string fullName = "【" + masterCrad.name01 + "】" + masterCrad.name02;
        // The overlap suffix follows the name after a full-width space, e.g. overlap_count 3 with
        // max 5 gives "+3".
        name.text = fullName + "　" + GetOverlapString_(data.UserCards[user_card_id].overlap_count, data.MasterCards[mcid].max_overlap_count);

        //状態
        textStatusLevel.gameObject.SetActive(true);
        // DisplayMaster hides these level widgets, so they are re-enabled here on every call.
        statusLevel.gameObject.SetActive(true);
        statusLevel.text = data.UserCards[user_card_id].level.ToString();
        statusHp.text = data.UserCards[user_card_id].hp.ToString();
        statusAttack.text = data.UserCards[user_card_id].atk.ToString();
        statusDefense.text = data.UserCards[user_card_id].def.ToString();
        statusSpeed.text = data.UserCards[user_card_id].spd.ToString();

        //特殊
        int id01 = data.UserCards[user_card_id].skill_id;
        int id02 = data.UserCards[user_card_id].ability_id;
        int status = data.UserCards[user_card_id].attribute;

        // Skill level and texts are filled only for a skill_id above 0; otherwise the skill texts
        // keep "???".
        if (id01 > 0) {
            specialStatusLevel.gameObject.SetActive(true);
            specialLevel.gameObject.SetActive(true);
            specialLevel.text = data.UserCards[user_card_id].skill_level.ToString();
            // Skill text comes from the card data when it carries CardSkills, and otherwise from
            // the global SkillMaster; in both cases each full-width underscore becomes a line
            // break.
            if (data.CardSkills != null)
            {
                specialTitle.text = data.CardSkills[id01].name.Replace("＿", "\n");
                specialDetail.text = data.CardSkills[id01].description_text.Replace("＿", "\n");
            }
            else
            {
                specialTitle.text = MasterManager.Instanse.SkillMaster[id01].name.Replace("＿", "\n");
                specialDetail.text = MasterManager.Instanse.SkillMaster[id01].description_text.Replace("＿", "\n");
            }
        }

        //アビリティ画面
        if (id02 > 0) {
            // Ability text is read only from data.CardAbilitys, with the same
            // underscore-to-newline conversion.
            abilityTitle.text = data.CardAbilitys[id02].name.Replace("＿", "\n");
            abilityDetail.text = data.CardAbilitys[id02].description_text.Replace("＿", "\n");
        }
        //タイプ
        AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
        if (AssetBundles.AssetBundleManager.LoadingDataResources)
        {
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Cardbackforegrounds) + "/type/";
        }
        else
        {
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Cardbackforegrounds);
        }
        loader.childrenName = CardPaths.Type(status);
        // The callback shows the icon only for a real sprite; a null or destroyed sprite hides it,
        // so a failed load leaves no previous icon showing.
        loader.LoadCompCallbackSprite = (Sprite asset) =>
        {
            if (asset)
            {
                skillAttribute.gameObject.SetActive(true);
                skillAttribute.sprite = asset;
            }
            else
            {
                skillAttribute.gameObject.SetActive(false);
            }
        };
        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

        // Status was deactivated above, so this always opens the status panel and plays the slide
        // sound.
        OnButtonClickStatus();
    }

	/// <summary>
	/// Shows a card master's base data, looked up by cardId in MasterManager.CardMaster. An unknown
	/// id gets stat placeholders, an error log and an early return, with all panels and tab buttons
	/// left hidden.
	/// </summary>
	public void DisplayMaster(int cardId) {
        //表示非表示
        Status.SetActive(false);
        Special.SetActive(false);
        Ability.SetActive(false);
        BtStatus.gameObject.SetActive(false);
        BtSpecial.gameObject.SetActive(false);
        BtAbility.gameObject.SetActive(false);
        specialLevel.text = "???";
        specialTitle.text = "???";
        specialDetail.text = "???";
		abilityTitle.text = "なし";
		abilityDetail.text = "アビリティがありません。";
		if (MasterManager.Instanse.CardMaster.ContainsKey(cardId) == false) {
			statusHp.text = "???";
            statusAttack.text = "???";
            statusDefense.text = "???";
            statusSpeed.text = "???";
            skillAttribute.gameObject.SetActive(false);
			Debug.LogError("Out of index card id !! " + cardId);
			return;
		}
        int mcid = cardId;
        AW_MasterManager.CardMaster masterCard = MasterManager.Instanse.CardMaster[mcid];
        //名前
        string fullName = "【" + masterCard.name01 + "】" + masterCard.name02;
        name.text = fullName;

        //状態
        statusLevel.gameObject.SetActive(false);
        textStatusLevel.gameObject.SetActive(false);

        // Each stat shows its initial and max values, e.g. initial_hp 120 and max_hp 480 give "120
        // (MAX:480)".
        statusHp.text = string.Format("{0} (MAX:{1})", masterCard.initial_hp, masterCard.max_hp);
        statusAttack.text = string.Format("{0} (MAX:{1})", masterCard.initial_attack, masterCard.max_attack);
        statusDefense.text = string.Format("{0} (MAX:{1})", masterCard.initial_defense, masterCard.max_defense);
        statusSpeed.text = string.Format("{0} (MAX:{1})", masterCard.initial_agility, masterCard.max_agility);

        //特殊
        int id01 = masterCard.skill_id;
        int id02 = masterCard.ability_id;
        int status = (int)masterCard.attribute;
		// The skill level widgets are always hidden here, and the skill and ability texts come
		// only from the global masters.
		specialLevel.gameObject.SetActive(false);
		specialStatusLevel.gameObject.SetActive(false);
        if (id01 > 0)
        {
            specialTitle.text = MasterManager.Instanse.SkillMaster[id01].name.Replace("＿", "\n");
            specialDetail.text = MasterManager.Instanse.SkillMaster[id01].description_text.Replace("＿", "\n");
        }

        //アビリティ画面
        if (id02 > 0) {
            abilityTitle.text = MasterManager.Instanse.AbilityMaster[id02].name.Replace("＿", "\n");
            abilityDetail.text = MasterManager.Instanse.AbilityMaster[id02].description_text.Replace("＿", "\n");
        }
        //タイプ
        AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
        if (AssetBundles.AssetBundleManager.LoadingDataResources)
        {
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Cardbackforegrounds) + "/type/";
        }
        else
        {
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Cardbackforegrounds);
        }
        loader.childrenName = CardPaths.Type(status);
        loader.LoadCompCallbackSprite = (Sprite asset) =>
        {
            if (asset)
            {
                skillAttribute.gameObject.SetActive(true);
                skillAttribute.sprite = asset;
            }
            else
            {
                skillAttribute.gameObject.SetActive(false);
            }
        };
        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

        OnButtonClickStatus();
    }

	/// <summary>
	/// Each public click entry point delegates to the private setter that switches panels.
	/// </summary>
	public void OnButtonClickStatus() {
        __setStatus();
    }

    public void OnButtonClickSpecial() {
        __setSpecial();
    }

    public void OnButtonClickAbility() {
        __setAbility();
    }

    /// <summary>
    /// Builds the name suffix: 0 gives an empty string, a count below the max gives "+count" (e.g.
    /// 2 of 4 gives "+2"), a count equal to the max gives "+Max", and a count above the max gives
    /// an empty string.
    /// </summary>
    private string GetOverlapString_(int overlapCount, int overlapCountMax) {

        string s = string.Empty;

        if (overlapCount == 0) {
        } else if (overlapCount < overlapCountMax) {
            s = "+" + overlapCount.ToString();
        } else if (overlapCount == overlapCountMax) {
            s = "+" + "Max";
        }

        return s;
    }

    /// <summary>
    /// Each setter plays the slide sound only when its panel was not already active, so selecting
    /// the open panel again is silent. It then shows that panel alone, hides its own tab button and
    /// shows the other two.
    /// </summary>
    private void __setStatus() {

        if(Status.activeInHierarchy==false) {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
        }

        Status.SetActive(true);
        Special.SetActive(false);
        Ability.SetActive(false);
        BtStatus.gameObject.SetActive(false);
        BtSpecial.gameObject.SetActive(true);
        BtAbility.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same pattern as __setStatus, with the special panel open.
    /// </summary>
    private void __setSpecial() {

        if (Special.activeInHierarchy == false) {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
        }

        Status.SetActive(false);
        Special.SetActive(true);
        Ability.SetActive(false);
        BtStatus.gameObject.SetActive(true);
        BtSpecial.gameObject.SetActive(false);
        BtAbility.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same pattern, with the ability panel open.
    /// </summary>
    private void __setAbility() {

        if(Ability.activeInHierarchy==false) {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
        }

        Status.SetActive(false);
        Special.SetActive(false);
        Ability.SetActive(true);
        BtStatus.gameObject.SetActive(true);
        BtSpecial.gameObject.SetActive(true);
        BtAbility.gameObject.SetActive(false);
    }
}
