/*
 * Fills the card details screen from an AlbumCardDetailsModel. Display loads the big card sprite
 * asynchronously from its asset bundle, sets up one strip per mission and shows the description
 * text. Each mission strip is locked or unlocked by comparing friendship points. CardBigStart
 * hides every overlay for the enlarged card view, and CardBigEnd restores them using the model
 * that Display stored, so Display must run first. OnDisable drops the sprite and unloads unused
 * assets.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AssetBundles;

public class AlbumCardDetailsView : MonoBehaviour, IView<AlbumCardDetailsModel>
{
    public Image CardImage;
    public Image[] GrayStrip;
    public Text[] GrayStriptext;
    public Button ScenarioButton;
    public Text card_info_text;
    public GameObject out_position;
    public GameObject in_position;
    public Button backButton;
    public Image cardInfoImage;
    public Image normal_card_position;
    public Image big_card_position;
    private AlbumCardDetailsModel al_model;

    public void Display(AlbumCardDetailsModel data)
    {
        al_model = data;
        string bigCardBundlePath = Utility.GetBigCardsBundlePath(data.card_masters_id);
        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = bigCardBundlePath;
        // The sprite is set only when the bundle finishes loading, so CardImage keeps whatever
        // sprite it had until then.
        loader.LoadCompCallbackAssetBundle = ((AssetBundleOperation bundle) =>
        {
            CardImage.sprite = bundle.LoadSprite(CardPaths.BigCard(data.card_masters_id));
        });
        AssetBundleManager.Instance.LoadAssetStorage(loader);

        // With no missions, every strip is hidden, not only the first ones.
        if (data.mission_list.Count == 0)
        {
            foreach (Image image in GrayStrip)
            {
                image.gameObject.SetActive(false);
            }
            ScenarioButton.gameObject.SetActive(false);
        }
        else
        {
            // GrayStrip and GrayStriptext need at least mission_list.Count entries. Strips past
            // that count are left as they were.
            for (int i = 0; i < data.mission_list.Count; i++)
            {
                // miss_id depends only on the card and not on i, so every iteration takes the same
                // branch and the scenario button ends up in the same state.
                int miss_id = AW_MasterManager.MasterManager.Instanse.CardMaster[data.card_masters_id].character_mission_id;
                if (data.mission_manager_data.ContainsKey(miss_id))
                {
                    GrayStrip[i].gameObject.SetActive(true);
                    ScenarioButton.gameObject.SetActive(true);
                    int open_points = data.mission_list[i].release_friendship_point;
                    int cur_mission_points = data.mission_manager_data[miss_id].max_friendship_point;
                    // For example, a release point of 50 with a max of 60 unlocks the strip and
                    // shows the mission name. A max of 40 shows the required point value instead
                    // and disables the strip's button.
                    if (cur_mission_points >= open_points)
                    {
                        GrayStriptext[i].text = data.mission_list[i].name;
                        GrayStrip[i].gameObject.GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        GrayStriptext[i].text = string.Format("心意度{0}で解放", open_points);
                        GrayStrip[i].gameObject.GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    GrayStrip[i].gameObject.SetActive(false);
                    ScenarioButton.gameObject.SetActive(false);
                }
            }
        }

        // 改行を\nに置き換えて出力
        string card_text = data.card_info.description_text.Replace("＿", "\n");
        card_info_text.text = card_text;
    }

    public void CardBigStart()
    {
        foreach (Image image in GrayStrip)
        {
            image.gameObject.SetActive(false);
        }
        cardInfoImage.gameObject.SetActive(false);
        ScenarioButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
    }

    public void CardBigEnd()
    {
        cardInfoImage.gameObject.SetActive(true);
        backButton.gameObject.SetActive(true);
        // Uses the same condition as Display, so strips and the scenario button come back only
        // when missions exist and the card's mission id is in mission_manager_data.
        if(al_model.mission_list.Count == 0 || !al_model.mission_manager_data.ContainsKey(AW_MasterManager.MasterManager.Instanse.CardMaster[al_model.card_masters_id].character_mission_id))
        {
        }
        else
        {
            for (int i = 0; i < al_model.mission_list.Count; i++)
            {
                GrayStrip[i].gameObject.SetActive(true);
            }
            ScenarioButton.gameObject.SetActive(true);
        }
    }

    public void OnDisable()
    {
        // Clearing the reference first means this image no longer holds the sprite when
        // UnloadUnusedAssets looks for unreferenced assets.
        CardImage.sprite = null;
        Resources.UnloadUnusedAssets();
    }
}
