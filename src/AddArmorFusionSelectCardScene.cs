using System.Linq;
using UnityEngine;

// The armament fusion's base picker (UIScene.Id.AddArmorFusionSelectCard): the owned armaments, those at their
// level cap greyed out; a tap makes one the base (its materials cleared) and goes back to the fusion screen, a
// long tap opens its details.
public class AddArmorFusionSelectCardScene : UIScene
{
	public AddArmorSelectGridView grid;

	public override void Load(IModel data)
	{
		if (data != null)
		{
			model = (AddArmorFusionModel)data;
		}
		AddArmorFusionModel fusion = (AddArmorFusionModel)model;
		UserEnhancedArmorModel[] capped = fusion.addarmors.Where(x => x.Level >= x.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv).ToArray();
		UserEnhancedArmorModel[] top = fusion.MainEnhancedSelected == null ? null : fusion.addarmors.Where(x => x.Id == fusion.MainEnhancedSelected.Id).ToArray();
		grid.OnCardTap.RemoveAllListeners();
		grid.OnCardLongTap.RemoveAllListeners();
		grid.Display(new GridModelBase<UserEnhancedArmorModel>(fusion.addarmors, top, capped));
		grid.OnCardTap.AddListener(Select);
		grid.OnCardLongTap.AddListener(CardUtils.GoToEnhancedDetails);
	}

	private void Select(UserEnhancedArmorModel armor)
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		AddArmorFusionModel fusion = (AddArmorFusionModel)model;
		fusion.MainEnhancedSelected = armor;
		fusion.EnhancedsSelected.Clear();
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusion, fusion);
	}
}
