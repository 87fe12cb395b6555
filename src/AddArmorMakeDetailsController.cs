/*
 * Fills the recipe details panel from an armament item: its portrait is loaded from the recipes
 * bundle, and the title and subtitle come from the item's name and description.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class AddArmorMakeDetailsController : Controller<EnhancedArmamentItemModel> {

	public Image Portrait;
	public Text Title;
	public Text Subtitle;
	public Text MainText;
	public Text SubText;

	public override void Dispatch(EnhancedArmamentItemModel data){
        ChildrenAssetLoader ChildAsset = new ChildrenAssetLoader();
        ChildAsset.parentName = Utility.GetBundleName(Utility.BundleList.Addarmorrecipes);
        ChildAsset.childrenName = CardPaths.AddArmor(data.Id);
        // The sprite is assigned only when the async load completes, after the texts are already
        // set.
        ChildAsset.LoadCompCallbackSprite = (Sprite asset) => { Portrait.sprite = asset; };
        AssetBundleManager.Instance.LoadAssetAsyncStorage(ChildAsset);
		Title.text = data.Name;
		Subtitle.text = data.Description;
	}
}
