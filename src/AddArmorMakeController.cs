/*
 * Builds the enhanced-armament crafting screen. Display clones one row view per pool entry, marks
 * each with CheckCraftEnable, and wires taps to OnItemSelection and long taps to the details
 * scene. Selecting a row stores it in model.ToCraft, fills the ingredient slots with needed versus
 * owned counts, shows the price from use_money, and enables the craft button only when all
 * materials and the money suffice. The craft button opens a spend confirmation whose accept path
 * runs Craft. Craft sends the request as a coroutine and, on success, deducts money locally, opens
 * the result popup and runs Display again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using Audio;
using AssetBundles;

public class AddArmorMakeController : Controller<AddArmorMakeModel>, IView<AddArmorMakeModel> {

	public EnhancedArmamentView template;
	public Transform ItemsOrigin;
	/// <summary>
	/// Fixed set of ingredient slots; a selection fills them from index 0 in material order, and
	/// CleanIngredients empties every one.
	/// </summary>
	public Ingredient[] ingredients;
	public Button CraftButton;
	public Text Craft_money;
	/// <summary>
	/// Last model given to Display; OnItemSelection, CheckCraftEnable, Craft and the confirmation
	/// all read it, so Display must run before any of them.
	/// </summary>
	AddArmorMakeModel model;
	public SpendConfirmPanel spendConfirmPanel;
	Image filter_;
	List<EnhancedArmamentView> items = new List<EnhancedArmamentView>();
	/// <summary>
	/// Craft price indexed by RarityTypeMastersId, e.g. id 3 costs 1000 and id 1 costs 500; the
	/// same values are repeated inline in CheckCraftEnable and the craft callback, so all three
	/// must change together.
	/// </summary>
	int[] use_money = new int[]{0, 500, 0, 1000, 0, 2000, 0, 3000, 0};

	[SerializeField]
	string ERROR_OVER_EA_MAX_NUMBER_TEXT = "強化外装数が最大を超えてしまうので\n作成できません";
	[SerializeField]
	string CHECK_CRAFT_CONFIRM_TEXT = "強化外装を作成してもよろしいですか？";
	[SerializeField]
	string CHECK_CRAFT_QUESTION_TEXT = "※作成に必要なアイテムを消費します";

	/// <summary>
	/// Finds the scene object named TopFilter on first read and caches it; the image is turned on
	/// while the confirmation is open.
	/// </summary>
	Image filter{
		get{
			if(filter_ == null){
				filter_ = GameObject.Find("TopFilter").GetComponent<Image>();
			}
			return filter_;
		}
		set{ filter_ = value; }
	}

	void Start(){
		if(filter == null){
			filter = GameObject.Find("TopFilter").GetComponent<Image>();
		}
	}

	public override void Dispatch(AddArmorMakeModel data){
		Debug.Log("AddArmorMakeController.Dispatch");
		Display(data);
	}

	public void Display(AddArmorMakeModel data){
		model = data;
		// Old rows and ingredient slots are cleared first, so a re-dispatch after crafting
		// rebuilds the list from the new pool instead of appending to it.
		items.Clear();
		Utils.CleanChildren(ItemsOrigin);
		CleanIngredients();
		foreach (EnhancedArmamentItemModel item in data.Pool) {
			EnhancedArmamentView view = Utils.Clone<EnhancedArmamentView>(template, ItemsOrigin, false, false);
			view.OnItemSelection.AddListener(OnItemSelection);
			view.OnItemLongTap.AddListener(Preview);
			// The flag marks rows the user cannot afford yet; it reads model, which is assigned
			// above.
			view.Display(item, CheckCraftEnable(item));
			items.Add(view);
		}
		// The button stays disabled until a selection exists; a ToCraft kept from before (e.g.
		// after a craft) is selected again to restore the highlight and ingredient slots.
		CraftButton.interactable = false;
		if (model.ToCraft != null) {
			OnItemSelection(model.ToCraft);
		}
		spendConfirmPanel.gameObject.SetActive(false);
	}

	void OnItemSelection(EnhancedArmamentItemModel item){
		CleanIngredients();
		model.ToCraft = item;
		// Highlights only the row whose model is the same instance as item.
		items.ForEach(x => x.SetBg(x.model == item));
		Craft_money.text = use_money[item.RarityTypeMastersId].ToString();
		if (UserStatusManager.Instance.UserStatusModel.Money < use_money[item.RarityTypeMastersId]) {
			Craft_money.color = Color.red;
		} else {
			Craft_money.color = Color.white;
		}
		// Maps required item id to required quantity for this recipe group.
		Dictionary<int, int> materials = AW_MasterManager.MasterManager.Instanse.getEnhancedCreateMaterials(item.EnhancedArmamentCreateGroupId);
		bool canCraft = true;
		int index = 0;
		Debug.Log("need mateerial count = " + materials.Keys.Count);
		foreach (KeyValuePair<int, int> kvp in materials) {
			bool enough = true;
			// An item missing from UserPool counts as zero owned, so a material the user has never
			// held makes the recipe uncraftable.
			UserItemModel owned = model.UserPool.FirstOrDefault(x => x.Id == kvp.Key);
			if (owned == null || owned.PossessionNumber < kvp.Value) {
				enough = false;
			}
			if (!enough) {
				canCraft = false;
			}
			AW_MasterManager.ItemBase master = (AW_MasterManager.ItemBase)AW_MasterManager.MasterManager.Instanse.getItemMasterById(AW_GameDefine.GameDefine.itemType.EnhancedArmamentCreateItem, kvp.Key);
			int have = owned == null ? 0 : owned.PossessionNumber;
			Debug.Log("id = " + master.id + " have = " + have + " quantity = " + kvp.Value + " Enough = " + enough.ToString() + "Total Enough = " + canCraft);
			// Filling stops once every slot is used.
			if (index >= ingredients.Length) {
				Debug.Log("need mateerial count error!!");
				break;
			}
			ingredients[index].Display(master, kvp.Value, have);
			// Display makes the portrait opaque and Owned then dims it to half alpha when too few
			// are held, so these two calls must stay in this order.
			ingredients[index].Owned(enough);
			index++;
		}
		// Money is checked after the material loop, so a short balance disables the button even
		// when every material suffices.
		if (UserStatusManager.Instance.UserStatusModel.money < use_money[item.RarityTypeMastersId]) {
			canCraft = false;
		}
		CraftButton.interactable = canCraft;
	}

	/// <summary>
	/// Same test as OnItemSelection without touching the UI, returning false at the first short
	/// material; used only to mark rows as they are built.
	/// </summary>
	bool CheckCraftEnable(EnhancedArmamentItemModel item){
		Dictionary<int, int> materials = AW_MasterManager.MasterManager.Instanse.getEnhancedCreateMaterials(item.EnhancedArmamentCreateGroupId);
		foreach (KeyValuePair<int, int> kvp in materials) {
			UserItemModel owned = model.UserPool.FirstOrDefault(x => x.Id == kvp.Key);
			if (owned == null || owned.PossessionNumber < kvp.Value) {
				return false;
			}
		}
		int[] money = new int[]{0, 500, 0, 1000, 0, 2000, 0, 3000, 0};
		if (UserStatusManager.Instance.UserStatusModel.money < money[item.RarityTypeMastersId]) {
			return false;
		}
		return true;
	}

	void CleanIngredients(){
		Craft_money.text = string.Empty;
		foreach (Ingredient ingredient in ingredients) {
			ingredient.Clean();
		}
	}

	void Preview(EnhancedArmamentItemModel model){
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorMakeDetails, model);
	}

	public void OnClickCraftButton(){
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		ShowDialogCraftConfirm();
	}

	/// <summary>
	/// Called from the confirmation's accept path; when the owned armament count has reached the
	/// user's maximum it shows an error instead of sending the request.
	/// </summary>
	public void Craft(){
		if (IsOverEnhancedArmamentMaxNumber()) {
			ShowDialogOverEnhancedArmamentMaxNumber();
			return;
		}
		// The callback ends the connecting state before any branch, so every outcome releases it.
		UISceneManager.Instance.StartConnect(0.5f);
		StartCoroutine(model.CraftRequest((UserEnhancedArmorModel CraftItem) => {
			UISceneManager.Instance.EndConnect();
			filter.enabled = false;
			// Order matters: a pending master update, then a takeover id that differs from the
			// API's, are handled before the request's own error code; err 99 leads to maintenance
			// and any other nonzero err to the generic error.
			if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
				GameUtils.showUpdate();
			} else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {
				GameUtils.TakeOverUpdate();
			} else if (model.err == 0) {
				Debug.Log("craft callback");
				Debug.Log(CraftItem);
				Debug.Log(CraftItem.EnhancedArmament.rarity);
				int[] money = new int[]{0, 500, 0, 1000, 0, 2000, 0, 3000, 0};
				// The local balance is reduced by the crafted item's rarity price, e.g. rarity 5
				// deducts 2000.
				UserStatusManager.Instance.UserStatusModel.money -= money[CraftItem.EnhancedArmament.rarity];
				SystemSeAudioHandler.Instance.PlaySystemSeOneshotAddArmorMake();
				UISceneManager.Instance.Transition(UIScene.Id.AddArmorMakePopup, new AddArmorMakePopupModel(model, CraftItem));
				// Re-dispatching rebuilds the rows with the new balance and counts; ToCraft is
				// kept, so the same recipe is selected again.
				Dispatch(model);
			} else if (model.err == 99) {
				GameUtils.Maintenance();
			} else {
				GameUtils.Error(model.err);
			}
		}));
	}

	bool IsOverEnhancedArmamentMaxNumber(){
		// True once the owned count equals or exceeds the limit, e.g. 50 owned with a limit of 50
		// blocks crafting.
		if (model.addarmors.Length >= UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number) {
			return true;
		}
		return false;
	}

	void ShowDialogOverEnhancedArmamentMaxNumber(){
		Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> callbacks = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
		// Closing the error hides the filter and goes back one scene.
		callbacks.Add(PopupModel.ComponentLabel.CloseBt, (PopupController c, PopupModel.Payload p) => {
			filter.enabled = false;
			UISceneManager.Instance.Back(true);
		});
		UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Error, ERROR_OVER_EA_MAX_NUMBER_TEXT, " ", callbacks));
	}

	void ShowDialogCraftConfirm(){
		// The filter is turned off on cancel or in Craft's callback.
		filter.enabled = true;
		string message = "強化外装を作成してもよろしいですか？\n\n※作成に必要なアイテムを消費します。";
		int have = UserStatusManager.Instance.UserStatusModel.Money;
		// rest is the balance after paying, e.g. 1200 held and a 1000 price shows 200; it is only
		// displayed here.
		int rest = have - use_money[model.ToCraft.RarityTypeMastersId];
		spendConfirmPanel.Display(SpendConfirmPanel.Type.AddarmorCreate, message, have.ToString(), rest.ToString(), () => {
			spendConfirmPanel.gameObject.SetActive(false);
			Craft();
		}, () => {
			spendConfirmPanel.gameObject.SetActive(false);
			filter.enabled = false;
		}, string.Empty, string.Empty);
	}

	/// <summary>
	/// Sprite references are dropped before UnloadUnusedAssets so these images no longer keep the
	/// loaded icons referenced.
	/// </summary>
	public void OnDisable(){
		if (ingredients != null) {
			foreach (Ingredient ingredient in ingredients) {
				ingredient.Portrait.sprite = null;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	[Serializable]
	public class Ingredient {
		public Image Portrait;
		public Text Quantity;
		public Text Title;

		public void Display(AW_MasterManager.ItemBase item, int quantity, int have){
			Portrait.color = Color.white;
			ChildrenAssetLoader ChildAsset = new ChildrenAssetLoader();
			ChildAsset.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			ChildAsset.childrenName = CardPaths.ItemMaterial(9, item.id);
			// The icon is assigned in the load callback, so it can appear after the texts.
			ChildAsset.LoadCompCallbackSprite = (Sprite asset) => { Portrait.sprite = asset; };
			AssetBundleManager.Instance.LoadAssetStorage(ChildAsset);
			// Shows needed then owned, e.g. "x3 (1)" for three needed and one held.
			Quantity.text = "x" + quantity.ToString() + " (" + have.ToString() + ")";
			Title.text = item.name;
		}

		public void Clean(){
			// A clear color hides the portrait without removing its sprite.
			Portrait.color = Color.clear;
			Quantity.text = string.Empty;
			Title.text = string.Empty;
		}

		public void Owned(bool b){
			Portrait.color = b ? Color.white : new Color(1f, 1f, 1f, 0.5f);
		}
	}
}
