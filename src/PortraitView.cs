/*
 * Shows a card's large portrait on this object's Image. The image is cleared to transparent first,
 * and is set visible with the sprite only when the asset loader's callback returns. An id below 1
 * leaves it blank. Which bundle the portrait is loaded from depends on whether data resources are
 * loading.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class PortraitView : MonoBehaviour
{
    public void Display(int id)
    {
        Image self = GetComponent<Image>();
        self.color = Color.clear;

        if (id < 1)
        {
            self.color = Color.clear;
        }
        else
        {
            ChildrenAssetLoader loader = new ChildrenAssetLoader();

			if (AssetBundleManager.LoadingDataResources)
			{
				//データ取得用リソースの読み込みに対応するための分岐
				loader.parentName = AssetBundles.Utility.GetBundleName(Utility.BundleList.Mypage);
				loader.childrenName = CardPaths.BigPortrait(id);
			}
			else
			{
				//データ取得用リソースが読み込まれていないためマイページの背景を設定しない
				loader.parentName = CardPaths.BigPortrait(id);
				loader.childrenName = CardPaths.BigPortrait(id);
			}

            loader.LoadCompCallbackSprite = (Sprite asset) =>
            {
                self.color = Color.white;
                self.sprite = asset;
            };

			//読み込み
			AssetBundleManager.Instance.LoadAssetStorage(loader);
		}
    }
}
