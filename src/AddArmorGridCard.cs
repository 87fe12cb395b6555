/*
 * Drives one armor card in a grid: a numbered badge for selection order, up to three equip-slot
 * markers, and a portrait sprite. The portrait is loaded either through the base class via
 * PortraitPath or directly by Display, which requests the sprite from the armor-recipe asset
 * bundle by master id. Display hides the portrait and markers first, so SetEquip should be called
 * after it.
 */
using UnityEngine;
using AssetBundles;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using AW_ProjectUtil;

public class AddArmorGridCard : GridCardBase<UserEnhancedArmorModel>
{
	public List<Sprite> NumSprite;
	public GameObject Num;
	public Image NumImage;
	public Image Main1;
	public Image Main2;
	public Image Main3;

	/// <summary>
	/// Shows NumSprite[i - 1] for i in 1..NumSprite.Count, e.g. 3 uses NumSprite[2]; 0, negatives
	/// or values past the list hide the badge, and a missing Num object makes this a no-op.
	/// </summary>
	public void SetNum(int i)
	{
		if (Num == null)
		{
			return;
		}

		if (1 <= i && i <= NumSprite.Count)
		{
			Num.SetActive(true);
			NumImage.sprite = NumSprite[i - 1];
		}
		else
		{
			Num.SetActive(false);
		}
	}

	/// <summary>
	/// Values 1 to 3 only switch their own marker on and leave the others as they are; any other
	/// value, including the default 0, hides all three.
	/// </summary>
	public void SetEquip(int i = 0)
	{
		switch (i)
		{
			case 1:
				Main1.gameObject.SetActive(true);
				break;
			case 2:
				Main2.gameObject.SetActive(true);
				break;
			case 3:
				Main3.gameObject.SetActive(true);
				break;
			default:
				Main1.gameObject.SetActive(false);
				Main2.gameObject.SetActive(false);
				Main3.gameObject.SetActive(false);
				break;
		}
	}

	protected override string PortraitPath(UserEnhancedArmorModel data, out AssetBundles.Utility.BundleList list)
	{
		list = Utility.BundleList.Addarmorrecipes;
		string path = CardPaths.AddArmor(data.EnhancedArmorId);
		return path;
	}

	/// <summary>
	/// The portrait is shown only when the loader callback receives a non-null sprite, so a failed
	/// load leaves it hidden.
	/// </summary>
	public void Display(int id)
	{
		Portrait.gameObject.SetActive(false);
		Main1.gameObject.SetActive(false);
		Main2.gameObject.SetActive(false);
		Main3.gameObject.SetActive(false);

		string path = CardPaths.AddArmor(id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmorrecipes);
		loader.childrenName = path;
		loader.LoadCompCallbackSprite = (Sprite asset) =>
		{
			if (asset)
			{
				Portrait.sprite = asset;
				Portrait.gameObject.SetActive(true);
			}
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);
	}

	/// <summary>
	/// Drops the sprite reference whenever the card is disabled, so a reused card never shows a
	/// stale portrait.
	/// </summary>
	public void OnDisable()
	{
		Portrait.sprite = null;
	}
}
