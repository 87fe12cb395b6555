/*
 * Drives the tutorial's armor-crafting screen. Dispatch reads the current tutorial step from
 * TutorialBootManager, shows that step's guide object, and locks or unlocks the navigation
 * toggles. It then calls Display, which rebuilds the craftable list from the model's Pool.
 * Choosing an item fills the ingredient slots from tutorial_data and enables the craft button; at
 * step 1_05 this choice is made automatically with a null item. The craft button opens
 * spendConfirmPanel, and confirming it runs Craft, which deducts make_money from the top bar's
 * coins and opens the crafting popup. Display must run before OnItemSelection, because the latter
 * writes to model.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using AssetBundles;
using Audio;
using GameCore;

namespace Tutorial
{
    public class TutorialAddArmorMakeController : Controller<TutorialAddArmorMakeModel>, IView<TutorialAddArmorMakeModel>
    {
        /// <summary>
        /// These fields are serialized, so values set in the Inspector replace these initializers.
        /// </summary>
        [SerializeField]
        private string ERROR_OVER_EA_MAX_NUMBER_TEXT = "強化外装数が最大を超えてしまうので\n作成できません";
        [SerializeField]
        private string CHECK_CRAFT_CONFIRM_TEXT = "強化外装を作成してもよろしいですか？";
        [SerializeField]
        private string CHECK_CRAFT_QUESTION_TEXT = "※作成に必要なアイテムを消費します";

        /// <summary>
        /// Prefab that Display clones under ItemsOrigin once for each Pool entry.
        /// </summary>
        public EnhancedArmamentView template;
        public Transform ItemsOrigin;
        /// <summary>
        /// Fixed UI slots filled by index in OnItemSelection, so there must be at least as many
        /// slots as tutorial_data.add_armor_make_matreials has entries.
        /// </summary>
        public Ingredient[] ingredients;
        public Button CraftButton;
        public Text Craft_money;
        public GameObject tutorial_armor_1_05;
        public GameObject tutorial_armor_1_06;
        /// <summary>
        /// Set by Display and later written by OnItemSelection through model.ToCraft.
        /// </summary>
        private TutorialAddArmorMakeModel model;

        public SpendConfirmPanel spendConfirmPanel;

        /// <summary>
        /// One material slot on screen: portrait, quantity label and item name.
        /// </summary>
        [System.Serializable]
        public class Ingredient
        {
            public Image Portrait;
            public Text Quantity;
            public Text Title;

            /// <summary>
            /// Makes the portrait opaque and requests the item sprite from the item bundle through
            /// a loader, whose callback assigns the sprite whenever loading completes. The quantity
            /// and name labels are written at once; for example, a quantity of 3 shows "x3 (3)".
            /// </summary>
            public void Display(AW_MasterManager.ItemBase item, int quantity)
            {
                Portrait.color = Color.white;
                ChildrenAssetLoader loader = new ChildrenAssetLoader();
                loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(9, item.id); // アイテム
                loader.LoadCompCallbackSprite = (asset) =>
                {
                    Portrait.sprite = asset;
                };
                AssetBundleManager.Instance.LoadAssetStorage(loader);
                Quantity.text = "x" + quantity.ToString() + " (" + quantity.ToString() + ")";

                Title.text = item.name;
            }

            /// <summary>
            /// Hides the portrait by making its color fully transparent rather than removing the
            /// sprite, and blanks both labels.
            /// </summary>
            public void Clean()
            {
                Portrait.color = Color.clear;
                Quantity.text = string.Empty;
                Title.text = string.Empty;
            }

            /// <summary>
            /// Full white when owned; otherwise the same color at alpha 0.5.
            /// </summary>
            public void Owned(bool b)
            {
                Portrait.color = (b) ? Color.white : new Color(1f, 1f, 1f, 0.5f);
            }

        }

        /// <summary>
        /// At step 1_05 the first guide is shown, and all six navigation toggles plus the craft
        /// button are disabled. At step 1_06 the first guide is hidden, only "Button 2" is enabled,
        /// the second guide is shown and the step advances to TS_PARTY_FOMRMATION_1_01. Both
        /// branches rely on the exact object names "Tutorial Navigation bar", "GameObject" and
        /// "Button 1" to "Button 6".
        /// </summary>
        public override void Dispatch(TutorialAddArmorMakeModel data)
        {
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_ADD_ARMOR_MAKE_1_05)
            {
                tutorial_armor_1_05.SetActive(true);
                GameObject tutorial_sideBar = GameObject.Find("Tutorial Navigation bar");
                GameObject navibar_parent = tutorial_sideBar.transform.FindChild("GameObject").gameObject;
                navibar_parent.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 2").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = false;
                CraftButton.interactable = false;
            }
            else if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_ADD_ARMOR_MAKE_1_06)
            {
                tutorial_armor_1_05.SetActive(false);
                GameObject tutorial_sideBar = GameObject.Find("Tutorial Navigation bar");
                GameObject navibar_parent = tutorial_sideBar.transform.FindChild("GameObject").gameObject;
                navibar_parent.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 2").gameObject.GetComponent<Toggle>().interactable = true;
                navibar_parent.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = false;
                navibar_parent.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = false;
                CraftButton.interactable = false;
                tutorial_armor_1_06.SetActive(true);
                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_01);
            }

            // The step is read again here because the 1_06 branch has already moved the step on,
            // so only step 1_05 gets the automatic selection.
            Display(data);
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_ADD_ARMOR_MAKE_1_05)
            {
                // OnItemSelection ignores its item when filling ingredients, so null still fills
                // every slot and enables the craft button, leaving ToCraft null. This also
                // overrides the disabled button set above and in Display.
                OnItemSelection(null);
            }
        }
        /// <summary>
        /// Destroys earlier clones and clears the ingredient slots first, so repeated calls (Load
        /// and OnBack both dispatch) do not stack items. It ends with the price shown as "???", the
        /// craft button disabled and the confirm panel hidden until an item is chosen.
        /// </summary>
        public void Display(TutorialAddArmorMakeModel data)
        {
            model = data;
            Utils.CleanChildren(ItemsOrigin);
            CleanIngredients();

            foreach (var iterPool in data.Pool)
            {
                var temp = Utils.Clone<EnhancedArmamentView>(template, ItemsOrigin);
                // Each cloned view reports its taps back to OnItemSelection.
                temp.OnItemSelection.AddListener(OnItemSelection);
                temp.Display(iterPool, CheckCraftEnable(iterPool));
            }


            Craft_money.text = "???";
            CraftButton.interactable = false;
            spendConfirmPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The cost and materials always come from tutorial_data, whatever item is tapped; the item
        /// is only stored in model.ToCraft.
        /// </summary>
        void OnItemSelection(EnhancedArmamentItemModel item)
        {
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;

            // 前の内容をクリア
            CleanIngredients();

            model.ToCraft = item;
            Craft_money.text = tutorial_data.make_money.ToString();
            // Material i goes into slot i and is always marked as owned.
            for (int i = 0; i < tutorial_data.add_armor_make_matreials.Length; i++)
            {
                AW_MasterManager.ItemBase new_item = new AW_MasterManager.ItemBase();
                new_item.id = tutorial_data.add_armor_make_matreials[i].item_maste_id;
                new_item.name = tutorial_data.add_armor_make_matreials[i].name;

                ingredients[i].Display(new_item, tutorial_data.add_armor_make_matreials[i].value);
                ingredients[i].Owned(true);
            }
            CraftButton.interactable = true;
        }

        /// <summary>
        /// Returns true for every item, so each pool entry is displayed as craftable.
        /// </summary>
        bool CheckCraftEnable(EnhancedArmamentItemModel item)
        {

            return true;
        }

        void CleanIngredients()
        {
            foreach (var iteringredient in ingredients)
            {
                iteringredient.Clean();
            }
        }

        void Preview(EnhancedArmamentItemModel model)
        {
            UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorMakeDetails, model);
        }

        /// <summary>
        /// Plays the OK sound, then opens the spend confirmation instead of crafting directly.
        /// </summary>
        public void OnClickCraftButton()
        {
            SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            ShowDialogCraftConfirm();
        }

        /// <summary>
        /// Re-reads the current coins by parsing the top bar's coins text; Convert.ToInt32 throws
        /// if that text is not a number. It stores coins minus make_money in us_data and writes the
        /// same value back to the label so both stay in step: 1000 coins with make_money 300 leaves
        /// 700. It then transitions to AddArmorMakePopup.
        /// </summary>
        public void Craft()
        {

            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            // The top bar is found by name as a child of this object's parent and is bound to
            // UserStatusManager again before its coins are read.
            GameObject tutorial_TopBarObj = transform.parent.transform.Find("Tutorial Top bar").gameObject;
            UserStatusManager.Instance.TopBarView = tutorial_TopBarObj.GetComponent<TopBarView>();
            int money = System.Convert.ToInt32(UserStatusManager.Instance.TopBarView.coins.text);
            TutorialBootManager.Instance.us_data.money = money - tutorial_data.make_money;
            UserStatusManager.Instance.TopBarView.coins.text = TutorialBootManager.Instance.us_data.money.ToString();

            SystemSeAudioHandler.Instance.PlaySystemSeOneshotAddArmorMake();
            UserEnhancedArmorModel data = new UserEnhancedArmorModel();
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.AddArmorMakePopup, null, true);
        }

        private bool IsOverEnhancedArmamentMaxNumber()
        {
            if (model.addarmors.Length >= UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number)
            {
                return true;
            }

            return false;
        }

        private void ShowDialogOverEnhancedArmamentMaxNumber()
        {

            var uiSceneManager = UISceneManager.Instance;
            var sceneId = UIScene.Id.PopupMessage;
            var titleLabel = PopupModel.TitleLabel.INFORMATION;
            //表示するメッセージ文とボタンを指定して、PopupModelのインスタンスを作成する

            string dummy = " ";

            String title = ERROR_OVER_EA_MAX_NUMBER_TEXT;
            String message = dummy;
            var popupBtnView = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
                    {

                        UISceneManager.Instance.Back(true);
                    }
                }
            };
            uiSceneManager.LocalTransition(sceneId, new PopupModel(titleLabel, title, message, popupBtnView));
        }


        /// <summary>
        /// Computes the before and after coin values for display (parsed coins minus make_money),
        /// but nothing is deducted until the confirm callback calls Craft. It reads
        /// UserStatusManager's current TopBarView, so a top bar must already be bound, as
        /// TutorialAddArmorScene.OnEnable does. Cancelling re-enables the craft button; both
        /// outcomes hide the panel.
        /// </summary>
        private void ShowDialogCraftConfirm()
        {

            CraftButton.interactable = false; // 作成確認のダイアログ表示時に作成ボタンを押せないようにする
            string messages = "強化外装を作成してもよろしいですか？\n\n※作成に必要なアイテムを消費します。";

            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            int us_money = System.Convert.ToInt32(UserStatusManager.Instance.TopBarView.coins.text);
            int new_money = us_money - tutorial_data.make_money;
            spendConfirmPanel.Display(SpendConfirmPanel.Type.AddarmorCreate, messages, us_money.ToString(), new_money.ToString(), () =>
            {
                spendConfirmPanel.gameObject.SetActive(false);
                Craft();
            }, () =>
            {
                CraftButton.interactable = true; // ボタンを押せるようにする
                spendConfirmPanel.gameObject.SetActive(false);
            });
        }
    }
}
