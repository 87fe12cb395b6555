using UnityEngine;
using UnityEngine.UI;

// The armament fusion result (UIScene.Id.AddArmorFusionResult): the base armament's picture and name, its level
// and exp before and after the fusion; OK goes back to the fusion screen.
public class AddArmorFusionResultScene : UIScene
{
	public CardView card;
	public Text cardName;
	public Text levelBefore;
	public Text levelAfter;
	public Text exp;

	public override void Load(IModel data)
	{
		AddArmorFusionResultModel result = (AddArmorFusionResultModel)data;
		UserEnhancedArmorModel before = result.before.MainEnhancedSelected;
		UserEnhancedArmorModel after = result.after.MainEnhancedSelected;
		card.Display(after.EnhancedArmor, true);
		cardName.text = after.Name;
		levelBefore.text = before.Level + "/" + (before.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv);
		levelAfter.text = after.Level + "/" + (after.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv);
		exp.text = "+" + (after.Exp - before.Exp);
	}

	public void OnClickOk()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		UISceneManager.Instance.BackLocal(1);
	}
}
