/*
 * Shows one selectable helper card for a chapter: player name and level, card image, card title,
 * card level, skill name and level, a friendship-point value, and an add-armor image loaded from
 * an asset bundle. Display(data, model) stores both the helper and the chapter.
 * GoToMainCharSelection later passes them to the quest confirmation scene, and LongTapRequest
 * raises OnLongTap with the helper.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AssetBundles;

public class FriendSelectCardView : MonoBehaviour, IView<FriendSelectCardModel>
{
    public Text friend_name;
    public GameObject user_level;
    public CardView cardImage;
    public Image addarmorImage;
    public Text card_name;
    public Text card_level;
    public Text special_move;
    public Text special_move_level;
    public Text friend_points;
    public Image buttonRequest;
    public Sprite buttonRequestNotInteractable;

    FriendSelectCardModel frend_data;
    ChapterModel chapter;

    public class OnButtonEventF : UnityEvent<FriendSelectCardModel> { }
    public OnButtonEventF OnLongTap = new OnButtonEventF();

    /// <summary>
    /// This interface overload does nothing; FriendSelectView calls the two-argument overload,
    /// which also takes the chapter.
    /// </summary>
    public void Display(FriendSelectCardModel data)
    {
    }

    public void Display(FriendSelectCardModel data, ChapterModel model)
    {
        frend_data = data;
        chapter = model;

        //------プレイヤー名セット--------
        friend_name.text = data.user_status_data.name.ToString();
        //------プレイヤーレベルセット--------
        user_level.GetComponent<Text>().text = data.player_level.ToString();
        //------キャラクター画像セット--------
        ItemModel itemModel = new ItemModel();
        itemModel.Id = data.user_card_data.card_masters_id;
        cardImage.Display(itemModel);
        //------カード名セット--------
        card_name.text = string.Format("【{0}】{1}", data.card_master_data.name_01, data.card_master_data.name_02);
        //------カードレベルセット--------
        card_level.text = data.card_level.ToString();
        //------必殺技名セット--------
        special_move.text = data.skill_master_data.name;
        //------必殺技レベルセット--------
        special_move_level.text = data.user_card_data.card_skill_level.ToString();
        //------友達度セット--------
        if (data.is_friend)
        {
            // Friends show 20 points and get the not-interactable sprite on the request button;
            // guests show 10 and keep the prefab's sprite.
            GoToQuestConfirmation();
            friend_points.text = 20.ToString();
        }
        else 
        {
            friend_points.text = 10.ToString();
        }
        //------アドアマセット--------
        var loader = new ChildrenAssetLoader();

        loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Addarmorrecipes);

        // Without armament data, the empty add-armor image is loaded; otherwise the path comes
        // from the armament master id.
        if (data.user_ea_data == null)
        {
            loader.childrenName = CardPaths.AddArmorEmpty();
        }
        else
        {
            loader.childrenName = CardPaths.AddArmor(data.user_ea_data.enhanced_armament_masters_id);
        }
        loader.LoadCompCallbackSprite = asset =>
        {
            // The sprite is assigned only when the asynchronous load returned an asset that is
            // neither null nor destroyed, so a failed load keeps the current image.
            if (asset)
            {
                addarmorImage.sprite = asset;
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    private void GoToQuestConfirmation()
    {
        buttonRequest.sprite = buttonRequestNotInteractable;
    }

    public void GoToMainCharSelection()
    {
        // Sets a checkpoint before moving on. frend_data and chapter are null unless Display(data,
        // model) has run first.
        UISceneManager.Instance.SetCheckpoint();

        UISceneManager.Instance.Transition(
            UIScene.Id.QuestConfirmation,
            new QuestConfirmationModel(chapter, frend_data),
            true);
    }

    public void LongTapRequest()
    {
        if (OnLongTap != null && frend_data != null)
        {
            OnLongTap.Invoke(frend_data); 
        }
    }
}
