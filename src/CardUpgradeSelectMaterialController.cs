/*
 * Shows a grid for picking an upgrade material. On a tap it records the choice in the select model
 * and transitions back to the upgrade scene with a new CardUpgradeModel built from the chosen base
 * and materials.
 */
using UnityEngine;

public class CardUpgradeSelectMaterialController : Controller<CardUpgradeSelectMaterialModel>
{
	public UserItemGridView grid;

	UserItemGridModel gridModel;

	CardUpgradeSelectMaterialModel model;

	public CardUpgradeSelectMaterialController()
		: base()
	{
	}

	void Start()
	{
		// Start runs once, so taps go to OnCardSelect for every later Dispatch.
		this.grid.OnCardTap.AddListener(this.OnCardSelect);
	}

	public override void Dispatch(CardUpgradeSelectMaterialModel data)
	{
		this.model = data;
		this.gridModel = new UserItemGridModel();
		UserItemModel[] materials = new UserItemModel[1];
		foreach (var m in data.targetMaterials) { 
		  if (m != null)
		  {
		  	materials[0] = m;
			break;
		  }
		}

		this.grid.Display(this.gridModel);
	}

	void OnCardSelect(UserItemModel userItem)
	{
		this.model.SelectCard(userItem);
		UISceneManager instance = UISceneManager.Instance;

		// The CardUpgradeModel constructor copies these materials into its fixed-length slot
		// array, with forceClean false.
		instance.LocalTransition(UIScene.Id.CardUpgrade, new CardUpgradeModel(this.model.targetBase, this.model.targetMaterials), true, string.Empty);
	}
}
