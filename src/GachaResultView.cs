/*
 * Fills one gacha result cell: it loads the drawn card's full art into icon and toggles the new
 * badge. The overloads that take a master also show what the draw cost. They pick the cost icon
 * and number from the master's spend fields, a level-based campaign rate, the player's held single
 * item and a free flag. Display with a master and DisplayBox run the same steps on GachaMasterData
 * and BoxGachaMasterData. Sprites arrive through loader callbacks, so the images change after the
 * call has returned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GalvaLin;
using AssetBundles;

public class GachaResultView : MonoBehaviour, IView<GachaResultModel> {

    /// <summary>
    /// Receives the card sprite in the loader callback.
    /// </summary>
    public Image icon;
    public Image new_image;

    /// <summary>
    /// Shows the cost worked out by the master overloads.
    /// </summary>
    public Text stone_number;
    public Image SpendIcon;

    // 通常
    public void Display(GachaResultModel data)
    {
        // Result-only variant: it sets card art and the new badge and leaves the cost icon and
        // number as they were.
        var childLoader = new ChildrenAssetLoader();
        childLoader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
        childLoader.childrenName = CardPaths.WholeCard(data.card_masters_id);
        childLoader.LoadCompCallbackSprite = (asset) =>
        {
            icon.sprite = asset;
        };

        AssetBundleManager.Instance.LoadAssetStorage(childLoader);
        new_image.gameObject.SetActive(data.new_flag);
    }

    // 通常
    public void Display(GachaResultModel data, GachaMasterData master, bool isFree = false)
    {
        var childLoader = new ChildrenAssetLoader();
        childLoader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
        childLoader.childrenName = CardPaths.WholeCard(data.card_masters_id);
        childLoader.LoadCompCallbackSprite = (asset) =>
        {
            icon.sprite = asset;
        };

        AssetBundleManager.Instance.LoadAssetStorage(childLoader);

        new_image.gameObject.SetActive(data.new_flag);

        // Campaign rates by campaign type for the player's current level; the code allows for
        // null.
        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> dic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);
        int spendType = master.resource_spend__item_type_masters_id;
        int spendValue = 0;
        // Types 1, 2, 3 and 12 use an icon named by type alone. Type 13 uses the single item
        // masters id and type 14 the continuity item masters id.
        if(spendType == 3 || spendType == 2 || spendType == 12 || spendType == 1)
        {
            __setSpendIcon(SpendIcon, spendType);
        }
        else if(spendType == 13)
        {
            __setSpendIcon(SpendIcon, spendType, master.item_spend__item_masters_id);
        }
        else if(spendType == 14)
        {
            __setSpendIcon(SpendIcon, spendType, master.continuity_item_spend__item_masters_id);
        }
        if(spendType == 3)
        {
            if (dic != null && dic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint))
            {
                // The rate is a percentage, rounded half up with a floor of 1. Spend 300 at rate
                // 50 gives 150.5, stored as 150; spend 1 at rate 30 gives 0.8, stored as 0 and
                // raised to 1.
                spendValue = (int)((master.spend_value * dic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint]) / 100.0f + 0.5f);
                if (spendValue < 1) { spendValue = 1; }
            }
            else
            {
                spendValue = master.spend_value;
            }
        }
        else if (spendType == 2)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 12)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 1)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 13)
        {
            spendValue = master.item_spend_value;
        }
        else if (spendType == 14)
        {
            spendValue = master.continuity_item_spend_value;
        }
        // Runs after the type switch, so holding enough single items replaces any resource cost
        // and icon with the item's.
        if (master.single_user_item != null && master.single_user_item.possession_number >= master.item_spend_value)
        {
            spendValue = master.item_spend_value;
            __setSpendIcon(SpendIcon, master.item_spend__item_type_masters_id, master.item_spend__item_masters_id);
        }

        // Applied last so a free draw shows 0 whatever cost was chosen above.
        if (isFree)
        {
            spendValue = 0;
        }
        stone_number.text = spendValue.ToString();
    }

    // 天井
    public void DisplayBox(GachaResultModel data, BoxGachaMasterData master, bool isFree = false)
    {
        // Same steps as the master overload of Display, read from the box master's fields.
        var childLoader = new ChildrenAssetLoader();
        childLoader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
        childLoader.childrenName = CardPaths.WholeCard(data.card_masters_id);
        childLoader.LoadCompCallbackSprite = (asset) =>
        {
            icon.sprite = asset;
        };

        AssetBundleManager.Instance.LoadAssetStorage(childLoader);

        new_image.gameObject.SetActive(data.new_flag);

        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> dic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);
        int spendType = master.resource_spend__item_type_masters_id;
        int spendValue = 0;
        if (spendType == 3 || spendType == 2 || spendType == 12 || spendType == 1)
        {
            __setSpendIcon(SpendIcon, spendType);
        }
        else if (spendType == 13)
        {
            __setSpendIcon(SpendIcon, spendType, master.item_spend__item_masters_id);
        }
        else if (spendType == 14)
        {
            __setSpendIcon(SpendIcon, spendType, master.continuity_item_spend__item_masters_id);
        }
        if (spendType == 3)
        {
            if (dic != null && dic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint))
            {
                spendValue = (int)((master.spend_value * dic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint]) / 100.0f + 0.5f);
                if (spendValue < 1) { spendValue = 1; }
            }
            else
            {
                spendValue = master.spend_value;
            }
        }
        else if (spendType == 2)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 12)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 1)
        {
            spendValue = master.spend_value;
        }
        else if (spendType == 13)
        {
            spendValue = master.item_spend_value;
        }
        else if (spendType == 14)
        {
            spendValue = master.continuity_item_spend_value;
        }
        if (master.single_user_item != null && master.single_user_item.possession_number >= master.item_spend_value)
        {
            spendValue = master.item_spend_value;
            __setSpendIcon(SpendIcon, master.item_spend__item_type_masters_id, master.item_spend__item_masters_id);
        }

        if (isFree)
        {
            spendValue = 0;
        }
        stone_number.text = spendValue.ToString();
    }

    /// <summary>
    /// Hides the target before loading so an icon from an earlier cost type is not left showing. It
    /// becomes visible again only if the loaded sprite is not null.
    /// </summary>
    private void __setSpendIcon(Image target,int type,int mastersId = 0)
    {
        target.gameObject.SetActive(false);
        var childLoader = new ChildrenAssetLoader();
        childLoader.parentName = Utility.GetBundleName(Utility.BundleList.Items);
        // For these types the asset name always ends in 0 and mastersId is not used. Type 3 loads
        // gasha_3_0, while type 13 with masters id 5 loads gasha_13_5.
        if(type == 1 || type == 2 || type == 3 || type == 12) // 課金石、ゲーム内通貨、ガチャポイント、イベントポイント
        {
            childLoader.childrenName = string.Format("gasha_{0}_0",type,mastersId);
        }
        else
        {
            childLoader.childrenName = string.Format("gasha_{0}_{1}", type, mastersId);
        }
        
        childLoader.LoadCompCallbackSprite = (asset) =>
        {
            if(asset != null)
            {
                target.sprite = asset;
                target.gameObject.SetActive(true);
            }
        };

        AssetBundleManager.Instance.LoadAssetAsyncStorage(childLoader);
    }
}
