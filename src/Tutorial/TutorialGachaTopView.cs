/*
 * Shows the tutorial gacha top screen for a GachaTopModel: spend values, currency icons,
 * first-time badges, the gacha banner and a featured card with its stats. Display fills everything
 * at once. DisplayTransition cross-fades the featured card through a temporary clone while the
 * rest updates at once. GachaMainSlide slides a copy of the current panel out while the real
 * GachaMain slides in with the new model, hiding the arrows and footer until the tween ends. Card
 * texts and banner names come from TutorialBootManager's tutorial data, indexed by the model's
 * display_number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Tutorial
{
	public class TutorialGachaTopView : MonoBehaviour,IView<GachaTopModel>
    {
		public Transform Root;
		public Transform GachaMain;
		public Transform Footer;
		public Image Bunner;
        /// <summary>
        /// Indexed by rality - 1, so rality 1 uses element 0. Only values from 1 up to the array
        /// length are valid.
        /// </summary>
        public Sprite[] rea_image = new Sprite[8];

        public Transform MainCardParent;
        public Image MainCard;

        public Image Reality;

        //カード属性表示
        public Text name;
        public Text extra_name;
        public Text abillity_name;
        public Text hp;
        public Text atk;
        public Text def;
        public Text spd;

        public GameObject leftArrow;
        public GameObject rightArrow;

        public Text one_shot_gacha_velue;
        public Text continuance_gacha_velue;

        public Text one_shot_stone_value;
        public Text continuance_stone_value;

        public Image one_shot_first_image;
        public Image continuance_first_image;

        public Image[] StoneImage = new Image[2];
        public Image[] FriendPointImage = new Image[2];

        /// <summary>
        /// Durations in seconds, used by the DOTween fade and slide tweens.
        /// </summary>
        public float transitionDuration = 2f;
        public float slideDuration = 0.6f;

        /// <summary>
        /// Holds the running cross-fade from CardDisplayTransition and is null when none is
        /// running. TransitionEnd uses it to finish the fade early.
        /// </summary>
        public Sequence sequence;

        void DisplayOther_(GachaTopModel data)
        {
            // When the spend item type id is 3, the friend point icons replace the stone icons.
            // Any other value shows the stones.
            if(data.gacha_master.resource_spend__item_type_masters_id == 3)
            {
                foreach (var image in StoneImage)
                {
                    image.gameObject.SetActive(false);
                }
                foreach (var image in FriendPointImage)
                {
                    image.gameObject.SetActive(true);
                }
            }
            else
            {
                foreach (var image in StoneImage)
                {
                    image.gameObject.SetActive(true);
                }
                foreach (var image in FriendPointImage)
                {
                    image.gameObject.SetActive(false);
                }
            }


            one_shot_stone_value.text = data.gacha_master.spend_value.ToString();

            if(data.gacha_type_master_id == 1 && data.masters_id == 2)
            {
                // 無償ガチャの切れ目の部分
                continuance_stone_value.text = data.gacha_master.continuity_spend_value.ToString();
            }
            else
            {
                continuance_stone_value.text = data.gacha_master.continuity_spend_value.ToString();
            }


            // Each first-time badge is shown only when its flag equals 1.
            one_shot_first_image.gameObject.SetActive(data.first_flag==1);
            continuance_first_image.gameObject.SetActive(data.continuity_first_flag==1);

            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Gashabanner);
            // The banner file name comes from the tutorial gasha_data entry at display_number, not
            // from gacha_master.
            loader.childrenName = TutorialBootManager.Instance.tutorial_data.gasha_data[data.display_number].gasha_banner_file_name;
            loader.LoadCompCallbackSprite = (asset) =>
            {
                // A null asset keeps the banner's current sprite.
                if (asset)
                {
                    Bunner.sprite = asset;
                }
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
        }

        /// <summary>
        /// Searches the recommended cards of the gacha at display_number for one whose
        /// card_master_id equals index. The first match fills every text and the rarity icon. If
        /// none matches, the fields are left unchanged.
        /// </summary>
        void CardDisplayOther_(GachaTopModel data,int index)
        {
            TutorialData tData = TutorialBootManager.Instance.tutorial_data;

            for(int  i=0; i < tData.gasha_data[data.display_number].recomand_cards.Length; i++)
            {
                if (tData.gasha_data[data.display_number].recomand_cards[i].card_master_id == index)
                {
                    name.text = tData.gasha_data[data.display_number].recomand_cards[i].name;
                    extra_name.text = tData.gasha_data[data.display_number].recomand_cards[i].skill_name;
                    abillity_name.text = tData.gasha_data[data.display_number].recomand_cards[i].abillity_name;
                    hp.text = tData.gasha_data[data.display_number].recomand_cards[i].staus.hp.ToString();
                    atk.text = tData.gasha_data[data.display_number].recomand_cards[i].staus.atk.ToString();
                    def.text = tData.gasha_data[data.display_number].recomand_cards[i].staus.def.ToString();
                    spd.text = tData.gasha_data[data.display_number].recomand_cards[i].staus.spd.ToString();
                    // Example: rality 3 selects rea_image[2].
                    Reality.sprite = rea_image[tData.gasha_data[data.display_number].recomand_cards[i].rality-1];
                    break;
                }
            }
        }

        public void Display(GachaTopModel data)
        {
			CardDisplay(data);
            DisplayOther_(data);
        }

        public void DisplayTransition(GachaTopModel data)
        {
            CardDisplayTransition(data);
            DisplayOther_(data);
        }

        public void CardDisplay(GachaTopModel data)
		{
			// Nothing changes when recommand_data is null. Otherwise recommendDataIndex must be a
			// valid index into it.
			if (data.recommand_data != null)
            {
                int recommand_type = data.recommand_data[data.recommendDataIndex].card_masters_id;

                AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();

				// When LoadingDataResources is true, the portrait is loaded as a child of the
				// Mypage bundle. Otherwise the portrait path is used as both the parent and the
				// child name.
				if (AssetBundles.AssetBundleManager.LoadingDataResources)
				{
					loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Mypage);
				loader.childrenName = CardPaths.BigPortrait(recommand_type);
                }
				else
                {
					loader.parentName = CardPaths.BigPortrait(recommand_type);
					loader.childrenName = CardPaths.BigPortrait(recommand_type);
				}
				loader.LoadCompCallbackSprite = (asset) =>
				{
                    if (asset)
                    {
						MainCard.sprite = asset;
                    }
                };
                AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

                // The stat texts update right away and do not wait for the portrait to load.
                CardDisplayOther_(data, recommand_type);
            }
		}

        public void CardDisplayTransition(GachaTopModel data)
        {
            if (data.recommand_data != null)
            {
                // Stays true until the fade's OnComplete sets it back to false.
                data.isTransition = true;

                // The clone sits under MainCardParent next to MainCard, so the new portrait can
                // fade in over the old one.
                var clone = Utils.Clone(MainCard, MainCardParent, false);

                int recommand_type = data.recommand_data[data.recommendDataIndex].card_masters_id;

                AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();

                if (AssetBundles.AssetBundleManager.LoadingDataResources)
                {
                    loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Mypage);
                    loader.childrenName = CardPaths.BigPortrait(recommand_type);
                }
                else
                {
                    loader.parentName = CardPaths.BigPortrait(recommand_type);
                    loader.childrenName = CardPaths.BigPortrait(recommand_type);
                }
                loader.LoadCompCallbackSprite = (asset) =>
                {
                    if (asset)
                    {
                        clone.sprite = asset;
                        // The clone starts fully transparent. Both fades are inserted at time 0,
                        // so MainCard fades to 0 while the clone fades to 1 over the same
                        // transitionDuration.
                        clone.color = new Color(1f, 1f, 1f, 0f);

                        sequence = DOTween.Sequence()
                            .Insert(0, MainCard.DOFade(0f, transitionDuration))
                                .Insert(0, clone.DOFade(1f, transitionDuration))
                            .OnComplete(() =>
                            {
                                // After the fade, MainCard takes over the new sprite at full
                                // opacity and the clone is destroyed. MainCard therefore stays the
                                // lasting image for later calls.
                                MainCard.sprite = clone.sprite;
                                MainCard.color = Color.white;

                                Destroy(clone.gameObject);

                                data.isTransition = false;
                                sequence = null;
                            })
                            .Play();
                    }
                };
                AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

                CardDisplayOther_(data, recommand_type);
            }
        }

        public void SetArrowVisible(bool value)
        {
            leftArrow.SetActive(value);
            rightArrow.SetActive(value);
        }

        public void GachaMainSlide(GachaTopModel slideInData, bool isToRight, Action callback = null)
        {
            // A copy of the panel in its current state, placed under Root, carries the old content
            // off screen while GachaMain itself is reused for the new data.
            var slideOut = Instantiate(GachaMain.gameObject).GetComponent<Transform>();

            slideOut.transform.SetParent(Root, false);
            slideOut.name = GachaMain.name;

            var GachaMainPos = GachaMain.transform.position;
            float target = 0;
            // Example: with GachaMain at x=540 and Screen.width 1080 going right, GachaMain starts
            // at x=0 and slides back to 540, while the copy slides from 540 to 1080.
            if (isToRight)
            {
                GachaMain.transform.position = new Vector3(GachaMainPos.x - Screen.width * 0.5f, GachaMainPos.y, GachaMainPos.z);
                target = GachaMainPos.x + Screen.width * 0.5f;
            }
            else
            {
                GachaMain.transform.position = new Vector3(GachaMainPos.x + Screen.width * 0.5f, GachaMainPos.y, GachaMainPos.z);
                target = GachaMainPos.x - Screen.width * 0.5f;
            }

            // The panel is filled before the tween, so the incoming panel already shows the new
            // data while it slides in.
            Display(slideInData);

            slideInData.SlideStart();

            SetArrowVisible(false);
            Footer.gameObject.SetActive(false);
            var slideEase = Ease.OutCubic;
            var slide = DOTween.Sequence()
                .Insert(0, GachaMain.DOMoveX(GachaMainPos.x, slideDuration).SetEase(slideEase))
                .Insert(0, slideOut.DOMoveX(target, slideDuration).SetEase(slideEase))
                .OnComplete(() =>
                {
                    // The callback runs before SlideEnd and before the arrows, footer and copy are
                    // restored or removed.
                    if (callback != null)
                    {
                        callback();
                    }
                    slideInData.SlideEnd();

                    SetArrowVisible(true);
                    Footer.gameObject.SetActive(true);
                    Destroy(slideOut.gameObject);
                })
                .Play();
        }

        public void TransitionEnd()
        {
            if (sequence != null)
            {
                // Complete(true) jumps the fade to its end and runs OnComplete, so the sprite
                // swap, clone removal and flag reset happen at once.
                sequence.Complete(true);
            }
        }
    }
}
